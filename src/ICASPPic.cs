using System.IO;

namespace PIC
{
    /// <summary>
    /// A vehicle procedure picture from the .ap file, which has the .kb file's layout.
    /// </summary>
    class ICASPPic : ICKeyPic
    {
        public ICASPPic(int PictureNo) : base(DataStore.GetASPPicturesFileName(), PictureNo)
        {
        }

        /// <summary>
        /// True when the .ap file exists and its index holds the number.
        /// </summary>
        public static bool HasPicture(int PictureNo)
        {
            string FileName = DataStore.GetASPPicturesFileName();
            if (FileName == "")
                return false;
            using (BinaryReader br = new BinaryReader(File.OpenRead(FileName)))
            {
                int IndexCount, Offset;
                return FindInIndex(br, PictureNo, out IndexCount, out Offset);
            }
        }
    }
}
