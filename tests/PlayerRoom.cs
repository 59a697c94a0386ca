// Set-up shared by the player and interaction tests: the booted game with its persistent player standing in a
// level, and flowchart blocks built from commands.
using System;
using com.alvaren.asftu;
using Fungus;
using UnityEngine;

public abstract class PlayerRoomTest : GameTest
{
    /// <summary>Boots the game and loads a level holding what the builder makes; the player gets control as a level's start block gives it.</summary>
    protected static PlayerController InRoom(Action builder = null)
    {
        BootWithSavedLanguage();
        Frames(5);
        Scene("Room", builder ?? (() => { }));
        AsftuMainManager.SetPlayerControl(true);
        Frames(1);
        return PlayerController.Instance;
    }

    /// <summary>A block of a flowchart on the given object (made if null).</summary>
    protected static Block NewBlock(string name, GameObject on = null)
    {
        on = on ?? new GameObject("Flowchart");
        if (!on.GetComponent<Flowchart>()) on.AddComponent<Flowchart>();
        var block = on.AddComponent<Block>();
        block.BlockName = name;
        return block;
    }

    /// <summary>Appends a command with these inspector values (JSON) to the block.</summary>
    protected static T Add<T>(Block block, string json = "{}") where T : Command
    {
        var command = block.gameObject.AddComponent<T>();
        JsonUtility.FromJsonOverwrite(json, command);
        block.CommandList.Add(command);
        return command;
    }

    /// <summary>A handler of the block's flowchart that starts the block on a message.</summary>
    protected static T Handler<T>(Block block) where T : Fungus.EventHandler
    {
        var handler = block.gameObject.AddComponent<T>();
        handler.ParentBlock = block;
        return handler;
    }

    protected static void Hold(KeyCode key, float seconds)
    {
        Engine.PressKey(key);
        Seconds(seconds);
        Engine.ReleaseKey(key);
    }
}
