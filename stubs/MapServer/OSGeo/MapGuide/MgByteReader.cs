// Stand-in for the map server's byte reader: the bytes of a text, a binary value or a file, held in memory.
using System;
using System.IO;
using System.Text;

namespace OSGeo.MapGuide
{
    public class MgByteReader : MgDisposable
    {
        private readonly byte[] bytes;

        /// <summary>Reads the text as UTF-8 bytes.</summary>
        public MgByteReader(string contents, string mimeType)
        {
            bytes = Encoding.UTF8.GetBytes(contents ?? string.Empty);
            MimeType = mimeType;
        }

        public MgByteReader(byte[] contents, string mimeType)
        {
            bytes = contents;
            MimeType = mimeType;
        }

        /// <summary>The first <paramref name="length"/> bytes of the array.</summary>
        public MgByteReader(byte[] contents, int length, string mimeType)
        {
            bytes = new byte[length];
            Array.Copy(contents, bytes, length);
            MimeType = mimeType;
        }

        private int position;

        internal byte[] Bytes => bytes;

        public long GetLength() => bytes.Length;

        public bool IsRewindable() => true;

        /// <summary>Reading starts again at the first byte.</summary>
        public void Rewind()
        {
            position = 0;
        }

        /// <summary>Copies up to <paramref name="length"/> of the bytes not read yet into the buffer; the number copied, 0 at the end.</summary>
        public int Read(byte[] buffer, int length)
        {
            int count = Math.Min(Math.Min(length, buffer.Length), bytes.Length - position);
            Array.Copy(bytes, position, buffer, 0, count);
            position += count;
            return count;
        }

        /// <summary>Reads the bytes of the file; deletes it afterwards when asked.</summary>
        public MgByteReader(string fileName, string mimeType, bool removeFile)
        {
            if (!File.Exists(fileName))
                throw new MgFileNotFoundException(fileName);
            try
            {
                bytes = File.ReadAllBytes(fileName);
                if (removeFile)
                    File.Delete(fileName);
            }
            catch (IOException ex)
            {
                throw new MgFileIoException(fileName + ": " + ex.Message);
            }
            MimeType = mimeType;
        }

        public string MimeType { get; }

        /// <summary>Writes the bytes to the file.</summary>
        public void ToFile(string fileName)
        {
            try
            {
                File.WriteAllBytes(fileName, bytes);
            }
            catch (IOException ex)
            {
                throw new MgFileIoException(fileName + ": " + ex.Message);
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new MgFileIoException(fileName + ": " + ex.Message);
            }
        }

        /// <summary>The bytes as UTF-8 text.</summary>
        public override string ToString()
        {
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
