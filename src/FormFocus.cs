namespace Snap2Face
{
    /// <summary>
    /// A struct holding only static fields, so every instance and every form reads and writes the
    /// same eight flags. Nothing here keeps them exclusive; callers must clear the old flag when
    /// setting another. All start false, meaning no form counts as focused until one sets its flag.
    /// </summary>
    public struct FormFocus
    {
        /// <summary>
        /// Holding value if main form is focused
        /// </summary>
        public static bool mfFocused = false;

        /// <summary>
        /// Holding value if login form is open and focused
        /// </summary>
        public static bool flfFocused = false;

        /// <summary>
        /// Holding value if "Post on Facebook" info box is open and focused
        /// </summary>
        public static bool ibfFocused = false;
        
        /// <summary>
        /// Holding value if album form is open and focused
        /// </summary>
        public static bool alfFocused = false;

        /// <summary>
        /// Holding value if Frequently visited albums form is open and focused
        /// </summary>
        public static bool freqFocused = false;

        /// <summary>
        /// Holding value if Friends and friends albums form is open and focused
        /// </summary>
        public static bool fsfsFocused = false;
        
        /// <summary>
        /// Holding value if photos view form is open and focused
        /// </summary>
        public static bool pfFocused = false;
        
        /// <summary>
        /// Holding value if web form is open and focused
        /// </summary>
        public static bool wfFocused = false;
    }
}
