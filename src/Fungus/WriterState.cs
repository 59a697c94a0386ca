namespace Fungus
{
    /// <summary>
    /// Different states of execution of the WriterObj.
    /// </summary>
    public enum WriterState
    {
        /// <summary> The state is undefined. </summary>
        Invalid,
        /// <summary> Callbacks of type OnStart are going to be called. </summary>
        Start,
        /// <summary> Callbacks of type OnPause are going to be called. </summary>
        Pause,
        /// <summary> Callbacks of type OnResume are going to be called. </summary>
        Resume,
        /// <summary> Callbacks of type OnEnd are going to be called. </summary>
        End,
    }
}
