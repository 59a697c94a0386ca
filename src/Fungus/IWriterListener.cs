using UnityEngine;

namespace Fungus
{
    /// <summary>
    /// Interface for components which need to receive updates from a Writer object during writing.
    /// </summary>
    public interface IWriterListener
    {
        void OnInput();

        // Called when the Writer has started, and for every new page

        void OnStart(AudioClip audioClip);

        /// <summary>
        /// OnStart, OnPause, OnResume and OnEnd correspond to the Start, Pause, Resume and End
        /// values of WriterState.
        /// </summary>
        void OnPause();

        void OnResume();

        void OnEnd(bool stopAudio);

        // Called on glyph update, ie a character or group of characters has been added

        void OnGlyph();

        void OnVoiceover(AudioClip voiceOverClip);
    }
}
