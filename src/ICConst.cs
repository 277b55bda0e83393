namespace PIC
{
    /// <summary>
    /// Constants shared by the forms and the code and bitting classes.
    /// </summary>
    internal sealed class ICConst
    {
        private ICConst() { }

        public const string AppTitle = "PIC";
        /// <summary>
        /// The first entry of every criteria combo; it means no filter.
        /// </summary>
        public const string ComboAllChoice = "(All)";
        public const string BittingSeparator = "-";
        /// <summary>
        /// Written for a space that takes no depth; MakeDirectCodeCode strips it again.
        /// </summary>
        public const string BittingNotAvailable = "#";

        // ICSer.StorageType codes. "0" marks the data-version row, and a one-table series uses
        // "1", which no line needs a constant for.
        public const string StorageTypeTable2 = "T";
        public const string StorageTypeMedecoStandard = "M";
        public const string StorageTypeMedecoBiaxial = "B";
        public const string StorageTypeDirectCode = "D";
        public const string StorageTypeDirectCodeLookup = "L";
        public const string StorageTypeDirectCodeLookupPositional = "P";
        public const string StorageTypeDirectCodeLookupDoubleSided = "S";
    }
}
