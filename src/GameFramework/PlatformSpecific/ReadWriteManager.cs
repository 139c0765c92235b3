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
        /// leaves the queue to the running loop. The queue and the flags change only under a lock
        /// on the queue, so the loop that finds it empty also clears the flag.
        /// </summary>
        public async Task CheckPendingSaves()
        {
            lock (SaveTasks)
            {
                if (SavingQueueBeingChecked)
                    return;

                if(CurrentSaveStatus != SaveStatus.ReadyToSave)
                    return;
                if (!SaveTasks.Any())
                    return;
                SavingQueueBeingChecked = true;
            }
            while (true)
            {
                StoredSaveTask saveTask;
                lock (SaveTasks)
                {
                    if (SaveTasks.Count == 0)
                    {
                        SavingQueueBeingChecked = false;
                        return;
                    }
                    CurrentSaveStatus = SaveStatus.Saving;

                    // The entry stays in the queue until its write is over.
                    saveTask = SaveTasks.First();
                }
                try
                {
                    // A subclass must return a real task; the base null would throw when awaited.
                    await WriteAsync(saveTask.Sb, saveTask.FileName);
                }
                catch (Exception)
                {
                    // A failed write is dropped, so it blocks none of the saves queued after it.
                }
                lock (SaveTasks)
                {
                    SaveTasks.Remove(saveTask);
                    CurrentSaveStatus = SaveStatus.ReadyToSave;
                }
            }
        }

        /// <summary>
        /// The save joins the queue at once, in call order; the queue is drained on a thread-pool
        /// task, whose failed writes CheckPendingSaves catches.
        /// </summary>
        private void QueueSave(StringBuilder sb, string fileName)
        {
            lock (SaveTasks)
                SaveTasks.Add(new StoredSaveTask(sb,fileName));
            Task.Run(CheckPendingSaves);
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
                // Written on a thread-pool task, so WriteFile returns before anything is written.
                QueueSave(sb, fileName);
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
