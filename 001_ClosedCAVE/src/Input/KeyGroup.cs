namespace ClosedCAVE.Input {
    /*
        Groups of keyboard keys.
    */
    public enum KeyGroup {
        /// <summary>
        /// Unknown is the default value of 0.
        /// </summary>
        Unknown, //! Key group is unknown (error)
        Typewriter, //! Key is emitted by most keyboards
        System, //! Key is a special system key (escape, etc)
        Application, //! Key is an application key (next media, play, etc)
        Function, //! Key is a function key
        Keypad, //! Key is a keypad key
        Cursor, //! Key is a cursor key
        Enter, //! Key is one of the enter keys
        Other //! Key is unclassified (not normally used)
    }
}
