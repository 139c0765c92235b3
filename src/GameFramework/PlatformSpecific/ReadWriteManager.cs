using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Tellera.GameFramework.PlatformSpecific
{
    /// <summary>
    /// Serialises save writes: requests go into a static queue and are written one at a time,
    /// oldest first.
    /// </summary>
    public class ReadWriteManager
    {
        protected static List<StoredSaveTask> SaveTasks = new List<StoredSaveTask>();
        protected enum SaveStatus{ReadyToSave,Saving}
        protected static SaveStatus CurrentSaveStatus = SaveStatus.ReadyToSave;
        protected static bool SavingQueueBeingChecked;

        private string ReadFile(string fileName)
        {
            return ReadUsingIo(fileName);



        }

        /// <summary>
        /// Both flags must be clear before draining starts; a second caller returns at once and
        /// leaves the queue to the running loop.
        /// </summary>
        public async Task CheckPendingSaves()
        {
            if (SavingQueueBeingChecked)
                return;

            if(CurrentSaveStatus != SaveStatus.ReadyToSave)
                return;
            // ToList snapshots the list, since QueueSave may add to it from another thread.
            if (!SaveTasks.ToList().Any())
                return;
            while (SaveTasks.ToList().Count>0)
            {
                if (CurrentSaveStatus != SaveStatus.ReadyToSave)
                {
                    // Polls every 50 ms while a write is still marked as in progress.
                    await Task.Delay(50);
                    continue;
                }

                SavingQueueBeingChecked = true;
                CurrentSaveStatus = SaveStatus.Saving;

                // The entry stays in the queue until its write finishes, so a failed write leaves
                // it at the head.
                var saveTask = SaveTasks.First();
                // A subclass must return a real task; the base null would throw when awaited.
                await WriteAsync(saveTask.Sb, saveTask.FileName);
                SaveTasks.Remove(saveTask);

                CurrentSaveStatus = SaveStatus.ReadyToSave;
            }

            SavingQueueBeingChecked = false;
        }

        /// <summary>
        /// async void: exceptions raised here are not seen by WriteFile's try.
        /// </summary>
        private async void QueueSave(StringBuilder sb, string fileName)
        {
            SaveTasks.Add(new StoredSaveTask(sb,fileName));
            await CheckPendingSaves();
        }

        protected virtual Task WriteAsync(StringBuilder sb, string fileName)
        {
            return null;
        }



        protected virtual string ReadUsingIo(string fileName)
        {
            return "";
        }

        /// <summary>
        /// Example: "save.xml" becomes "tmpsave.xml".
        /// </summary>
        public static string GenerateTmpFileName(string fileName)
        {
            return "tmp" + fileName;
        }

        /// <summary>
        /// Returns null for an empty or missing file; malformed XML still throws from Parse.
        /// </summary>
        public XDocument LoadFile(string fileName)
        {
            var text = ReadFile(fileName);

            if (!string.IsNullOrEmpty(text))
                return XDocument.Parse(text);
            else
                return null;
        }

        public void WriteFile(StringBuilder sb, string fileName)
        {
            try
            {
                // Queued on a thread-pool task, so WriteFile returns before anything is written.
                Task.Run(() =>
                {
                    QueueSave(sb, fileName);
                });
            }
            catch (Exception e)
            {

            }
        }

        public virtual XDocument GetDocument(string filePath)
        {
            try
            {
                return XDocument.Load(filePath);
            }
            catch
            {
                return null;
            }
        }
    }

    public class StoredSaveTask
    {
        public string FileName;
        public StringBuilder Sb;

        public StoredSaveTask(StringBuilder sb, string fileName)
        {
            Sb = sb;
            FileName = fileName;
        }
    }
}
