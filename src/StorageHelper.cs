/*
 * Saves and loads objects and text as files under the local application-data folder, using XML
 * serialization for objects. The object methods take a sub-folder and a file name under that root.
 * The text, existence and path methods take a single name relative to the root. The object, delete
 * and serialize methods turn caught failures into a false or null result plus a message in
 * ErrStorage. The plain text methods let exceptions reach the caller. GetFileObject returns its
 * loaded object through Data rather than its return value.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace MelraRen
{
	internal class StorageHelper
	{
        public string ReaderText { get; set; }
        /// <summary>
        /// Message of the most recently caught exception; no method here clears it on success, so
        /// it can still hold an earlier failure's text.
        /// </summary>
        public string ErrStorage { get; set; }
        /// <summary>
        /// Result of GetFileObject, typed as object so the caller casts it back to the T it asked
        /// for; it holds default(T) after a missing file or failed read.
        /// </summary>
        public object Data { get; set; }
        // ------------------------------------------------------------
        // Single File
        // ------------------------------------------------------------
        public bool SaveFileObject<T>(string filedir, string filename, T objectToSave)
        {
            try {
                string folder = System.IO.Path.Combine(System.Environment.GetFolderPath
                       (System.Environment.SpecialFolder.LocalApplicationData), filedir);
                // Example: filedir "cfg" and filename "s.xml" give the application-data folder
                // followed by cfg/s.xml.
                string path = System.IO.Path.Combine(folder, filename);
                // CreateDirectory also builds missing parent folders, so a filedir with several
                // levels works.
                if (!System.IO.Directory.Exists(folder))
                {
                    System.IO.Directory.CreateDirectory(folder);
                }
                // The old file must go first because File.OpenWrite opens an existing file without
                // truncating it, so shorter new XML would leave trailing old bytes and the file
                // would no longer parse.
                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                // The using block closes the stream also when serializing throws, so no file handle
                // is left open.
                using (System.IO.Stream myFileStm = System.IO.File.OpenWrite(path))
                {
                    serializer.Serialize(myFileStm, objectToSave);
                    myFileStm.Close();
                }
                // True only after serialization finished; any exception above, including a type
                // XmlSerializer cannot handle, becomes false with ErrStorage set.
                return true;
            }
            catch (System.Exception ex)
            {
                ErrStorage = ex.Message;
                return false;
            }
        }
        // ------------------------------------------------------------
        // Single File Async
        // ------------------------------------------------------------
        public async System.Threading.Tasks.Task SaveFileObjectAsync<T>(string filedir, string filename, T objectToSave)
        {
            // Returns no success flag: every failure lands only in ErrStorage, so a caller that
            // needs to know must clear ErrStorage before awaiting and check it after.
            try {
                string folder = System.IO.Path.Combine(System.Environment.GetFolderPath
                       (System.Environment.SpecialFolder.LocalApplicationData), filedir);
                string path = System.IO.Path.Combine(folder, filename);
                if (!System.IO.Directory.Exists(folder)) {
                    System.IO.Directory.CreateDirectory(folder);
                }
                // A failed delete is only recorded and the write still goes ahead, because
                // the writer below truncates an existing file anyway.
                try {
                    if (System.IO.File.Exists(path)) {
                        System.IO.File.Delete(path);
                    }
                }
                catch (System.Exception ex) {
                    ErrStorage = ex.Message;
                }
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                // The XML is built in memory first so that only the disk write is awaited;
                // serializing to a StringWriter declares UTF-16 in its header, so the file is
                // written as UTF-16 to match.
                StringWriter textWriter = new StringWriter();
                xmlSerializer.Serialize(textWriter, objectToSave);
                string stm = textWriter.ToString();
                // The false argument overwrites rather than appends, and Encoding.Unicode puts a
                // UTF-16 byte-order mark at the start of the file.
                using (StreamWriter sw = new StreamWriter(path, false, Encoding.Unicode)) {
                    await sw.WriteAsync(stm);
                    sw.Close();
                }
            }
            catch (System.Exception ex) {
                ErrStorage = ex.Message;
            }
        }
        // ------------------------------------------------------------
        // Return File object T
        // ------------------------------------------------------------
        public bool GetFileObject<T>(string filedir, string filename)
        {
            // Reset first so that Data never keeps the object from a previous call when this one
            // fails or finds no file.
            Data = default(T);
            bool streamOpen = false;
            string path = System.IO.Path.Combine(System.Environment.GetFolderPath
                       (System.Environment.SpecialFolder.LocalApplicationData), filedir, filename);
            // A missing file returns false without setting ErrStorage.
            if (System.IO.File.Exists(path))
            {
                var xmlSerializer = new XmlSerializer(typeof(T));
                // FileShare.Read lets other readers open the file at the same time; this open sits
                // before the try, so its exceptions go to the caller instead of ErrStorage.
                System.IO.Stream fileStream = new System.IO.FileStream(path,System.IO.FileMode.Open,System.IO.FileAccess.Read, System.IO.FileShare.Read);
                streamOpen = true;
                try {
                    // The XML reader takes the encoding from the byte-order mark or declaration,
                    // so UTF-16 files from SaveFileObjectAsync load too; a file written for a
                    // different T throws into the catch.
                    Data = (T)xmlSerializer.Deserialize(fileStream);
                    fileStream.Close();
                    return true;
                }
                catch (System.Exception ex) {
                    if (streamOpen) {
                        StreamToString(fileStream);
                        fileStream.Close();
                    }
                    ErrStorage = ex.Message;
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        // ------------------------------------------------------------
        // Delete Folder
        // ------------------------------------------------------------
        public bool DeleteFolder(string filedir, bool all)
        {
            try
            {
                string folder = System.IO.Path.Combine(System.Environment.GetFolderPath
                       (System.Environment.SpecialFolder.LocalApplicationData), filedir);
                if (System.IO.Directory.Exists(folder))
                {
                    // With all false, a folder that still holds anything makes Directory.Delete
                    // throw, which returns false; with all true its whole content is removed. A
                    // folder that is already gone counts as success.
                    System.IO.Directory.Delete(folder, all);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                ErrStorage = ex.Message;
                return false;
            }
        }
        // ------------------------------------------------------------
        // Delete File Object
        // ------------------------------------------------------------
        public bool DeleteFile(string filedir, string filename)
        {
            try
            {
                string path = System.IO.Path.Combine(System.Environment.GetFolderPath
                       (System.Environment.SpecialFolder.LocalApplicationData), filedir, filename);
                // A missing file counts as success, so deleting twice returns true both times.
                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                ErrStorage = ex.Message;
                return false;
            }
        }
        // ------------------------------------------------------------
        // Save Text File
        // ------------------------------------------------------------
        public void SaveTextFile(string filename, string text)
        {
            // No folder is created here, unlike SaveFileObject, so a filename naming a missing
            // sub-folder makes the write throw to the caller.
            string path = System.IO.Path.Combine(System.Environment.GetFolderPath
                       (System.Environment.SpecialFolder.LocalApplicationData), filename);
            if (System.IO.File.Exists(path))
            {
                System.IO.File.Delete(path);
            }
            System.IO.File.WriteAllText(path, text);
        }
        // ------------------------------------------------------------
        // Load Text File
        // ------------------------------------------------------------
        public string LoadTextFile(string filename)
        {
            string path = System.IO.Path.Combine(System.Environment.GetFolderPath
                       (System.Environment.SpecialFolder.LocalApplicationData), filename);
            // Null rather than an empty string for a missing file, so callers can tell an absent
            // file from an empty one.
            if (System.IO.File.Exists(path))
            {
                return System.IO.File.ReadAllText(path);
            }
            else
            {
                return null;
            }
        }
        // ------------------------------------------------------------
        // Save Async
        // ------------------------------------------------------------
        public async System.Threading.Tasks.Task SaveTextAsync(string filename, string text) {
            string path = System.IO.Path.Combine(System.Environment.GetFolderPath
                       (System.Environment.SpecialFolder.LocalApplicationData), filename);
            if (System.IO.File.Exists(path)) {
                System.IO.File.Delete(path);
            }
            // File.CreateText writes UTF-8, and the writer is flushed and closed when the using
            // block ends after the awaited write.
            using (StreamWriter sw = System.IO.File.CreateText(path)) {
                await sw.WriteAsync(text);
            }
        }
        // ------------------------------------------------------------
        // Load Async
        // ------------------------------------------------------------
        public async System.Threading.Tasks.Task<string> LoadTextAsync(string filename) {
            string path = System.IO.Path.Combine(System.Environment.GetFolderPath
                       (System.Environment.SpecialFolder.LocalApplicationData), filename);
            // The reader stays open until ReadToEndAsync completes because the await sits inside
            // the using block.
            if (System.IO.File.Exists(path)) {                
                using (StreamReader sr = System.IO.File.OpenText(path)) {
                    return await sr.ReadToEndAsync();
                }              
            }
            else {
                return null;
            }
        }  
        // ------------------------------------------------------------
        // File Exists
        // ------------------------------------------------------------
        public bool FileExists(string filename)
        {
            string path = System.IO.Path.Combine(System.Environment.GetFolderPath
                       (System.Environment.SpecialFolder.LocalApplicationData), filename);
            // Checks the same root-relative path the text methods use, not the filedir/filename
            // path of the object methods.
            return System.IO.File.Exists(path);
        }
        // ------------------------------------------------------------
        // Create Path File
        // ------------------------------------------------------------
        public string CreatePathFile(string filename)
        {
            // Builds the path only, checking and creating nothing; "log.txt" becomes the
            // application-data folder followed by log.txt.
            return System.IO.Path.Combine(System.Environment.GetFolderPath
                       (System.Environment.SpecialFolder.LocalApplicationData), filename);
        }
        // ------------------------------------------------------------
        // Convert a Stream to a String
        // ------------------------------------------------------------
        public string StreamToString(Stream stream)
        {
            // Rewinds so the whole content is returned even after a partial read; a stream that
            // cannot seek throws here.
            stream.Position = 0;
            // Disposing the reader also closes the passed stream. UTF-8 is only the fallback,
            // since a byte-order mark in the data selects its own encoding.
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
        /// <summary>
        /// Convert Class object in xml
        /// </summary>
        /// <typeparam name="T">Type Object</typeparam>
        /// <param name="myClass">pass a object</param>
        public string StringSerializeClass<T>(T myClass)
        {
            try {
                // The same in-memory serialization SaveFileObjectAsync performs; returns null when
                // XmlSerializer rejects T or the object.
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                StringWriter stringWriter = new StringWriter();
                xmlSerializer.Serialize(stringWriter, myClass);
                return stringWriter.ToString();
            }
            catch (Exception ex) {
                ErrStorage = ex.Message;
                return null;
            }
        }
    }
}
