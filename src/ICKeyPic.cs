using System;
using System.Drawing;
using System.IO;

namespace PIC
{
    class ICKeyPic
    {
        private int FIndexCount;
        private FileStream fs;
        private BinaryReader br;
        private int PictureOffset;
        private Bitmap bmp;
        /// <summary>
        /// The file begins with an Int32 count, then count pairs of (picture number, Int32 offset).
        /// Each picture is an Int32 length followed by its image bytes. The file is closed once the
        /// picture is read.
        /// </summary>
        public ICKeyPic(int PictureNo) : this(DataStore.GetKeyBlankPictureFileName(), PictureNo)
        {
        }

        /// <summary>
        /// Reads a picture from any file in this layout.
        /// </summary>
        protected ICKeyPic(string FileName, int PictureNo)
        {
            fs = new System.IO.FileStream(FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read); 
            using (br = new System.IO.BinaryReader(fs))
            {
                if (!FindInIndex(br, PictureNo, out FIndexCount, out PictureOffset)) throw new Exception("Key picture not found");
                fs.Seek(this.GetPictureStartPosition(), System.IO.SeekOrigin.Begin);
                int PictureSize = br.ReadInt32();
                System.IO.MemoryStream ms = new System.IO.MemoryStream(br.ReadBytes(PictureSize));
                bmp = new Bitmap(ms);
            }
        }


        /// <summary>
        /// Scans the index from the reader's position. With an empty index, Num stays 0, so
        /// picture number 0 would pass and read from offset 0.
        /// </summary>
        protected static bool FindInIndex(BinaryReader br, int PictureNo, out int IndexCount, out int Offset)
        {
            IndexCount = br.ReadInt32();
            int Num = 0;
            Offset = 0;
            for (int i = 0; i < IndexCount; i++)
            {
                Num = br.ReadInt32();
                Offset = br.ReadInt32();
                if (Num == PictureNo) break;
            }
            return Num == PictureNo;
        }

        private int GetPictureStartPosition()
        {
            // The offset is relative to the end of the index: a 4-byte count plus 8 bytes per
            // entry. For example, 3 entries and offset 100 give 4 + 24 + 100 = 128.
            return 4 + FIndexCount * 8 + PictureOffset;
        }

        public Bitmap Picture
        {
            get { return bmp; }
        }
    }
}
