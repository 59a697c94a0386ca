/*
 * Fungus command that maps a character choice and an Idle or Talk choice onto one of four fixed
 * animation state names, passes that name to the BottlecapCutsceneManager instance, then
 * continues.
 */
using UnityEngine;
using Fungus;

[CommandInfo("Space Narrative",
             "CutsceneBottlecap_SetAnimation",
             "CutsceneBottlecap_SetAnimation")]
public class CutsceneBottlecap_SetAnimation : Command
{
    private enum TargetCharacter
    {
        Atma,
        Nirmala
    }

    private enum TargetAnimation
    {
        Idle,
        Talk
    }

    [SerializeField]
    private TargetCharacter character;
    [SerializeField]
    private TargetAnimation animation;

    public override void OnEnter()
    {
        switch(character)
        {
            case TargetCharacter.Atma:
                // Any value other than Idle selects the talk state, so a new TargetAnimation
                // member would also play talk.
                BottlecapCutsceneManager.instance.SetAtmaAnimation(animation == TargetAnimation.Idle ? "CSCapAtma_idle" : "CSCapAtma_talk");
                break;

            case TargetCharacter.Nirmala:
                BottlecapCutsceneManager.instance.SetNirmalaAnimation(animation == TargetAnimation.Idle ? "CSCapNirmala_idle" : "CSCapNirmala_talk");
                break;
        }

        Continue();
    }

    public override string GetSummary()
    {
        return string.Format("{0} to {1}", character, animation);
    }
}
