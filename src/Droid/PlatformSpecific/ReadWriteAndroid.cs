/*
 * Keeps text files in the app's isolated storage and loads bundled XML from the Android assets. A
 * write first puts the new text in a "new"-prefixed file. It then copies the current file to a
 * temp name and copies the new file over the original, so the previous contents stay in the temp
 * file. Reads of a missing file give an empty string, and an asset that cannot be opened or parsed
 * gives null.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Text;
using System.Threading.Tasks;

using Android.App;
using Tellera.GameFramework.PlatformSpecific;

namespace Tellera.Droid.PlatformSpecific
{
    internal class ReadWriteAndroid : ReadWriteManager
    {
        readonly IsolatedStorageFile _isoStore = IsolatedStorageFile.GetUserStoreForApplication();

        private static async Task WriteFileAsync(IsolatedStorageFile isoStore, StringBuilder sb, string fileName)
        {
            using (var isoStream = new IsolatedStorageFileStream(fileName, FileMode.Create, isoStore))
            using (var sw = new StreamWriter(isoStream))
            {
                await sw.WriteAsync(sb.ToString());
            }
        }

        private static async Task MoveFileAsync(IsolatedStorageFile isoStore, string oldFile, string newFile)
        {
            // OpenOrCreate means the first save, when no old file exists yet, creates an empty
            // source, so the temp copy comes out empty instead of throwing.
            using (FileStream sourceStream = new IsolatedStorageFileStream(oldFile, FileMode.OpenOrCreate, isoStore))
            using (FileStream destinationStream = new IsolatedStorageFileStream(newFile, FileMode.Create, isoStore))
            {
                await sourceStream.CopyToAsync(destinationStream);
            }
        }


        protected override async Task WriteAsync(StringBuilder sb, string fileName)
        {
            var tmpFile = GenerateTmpFileName(fileName);
            var oldFile = fileName;
            // For example "save.xml" is first written as "newsave.xml".
            var newFile = "new" + fileName;
            await WriteFileAsync(_isoStore, sb, newFile);
            await MoveFileAsync(_isoStore, oldFile, tmpFile);
            // This is a copy, not a rename, so the "new" file is still there after the write and
            // is overwritten next time.
            await MoveFileAsync(_isoStore, newFile, oldFile);
        }

        protected override string ReadUsingIo(string fileName)
        {
            if (!_isoStore.FileExists(fileName))
            {
                // A missing file reads as an empty string, not null.
                return "";
            }
            using (StreamReader sr = new StreamReader(new IsolatedStorageFileStream(fileName, FileMode.Open, _isoStore)))
            {
                return sr.ReadToEnd();
            }
        }

        public override System.Xml.Linq.XDocument GetDocument(string filePath)
        {
            try
            {
                // The path is relative to the Android assets folder, and any exception while
                // opening or parsing gives null.
                using (var stream = Application.Context.Assets.Open(filePath))
                    return System.Xml.Linq.XDocument.Load(stream);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
