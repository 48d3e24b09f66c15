using System.Collections.Generic;
using System.IO;
using System.Text;

using OpenTK.Audio.OpenAL;
using ClosedCAVE.Audio.Resources;

namespace ClosedCAVE.Audio
{
    /// <summary>
    /// The sound data loaded so far: one OpenAL buffer per file name, each file loaded once.
    /// </summary>
    public class SoundLibrary
    {
        private Dictionary<string, int> mBuffers = new Dictionary<string, int>();

        /// <summary>
        /// Returns the buffer holding the file's samples, loading the file on first use.
        /// </summary>
        public int GetBuffer(string pFileName)
        {
            int buffer;
            if (!mBuffers.TryGetValue(pFileName, out buffer))
            {
                PcmData pcm = LoadWave(pFileName);
                ALFormat format = pcm.channelCount == 1 ? ALFormat.Mono16 : ALFormat.Stereo16;
                buffer = AL.GenBuffer();
                AL.BufferData(buffer, format, pcm.data, pcm.data.Length, pcm.sampleRate);
                mBuffers.Add(pFileName, buffer);
            }
            return buffer;
        }

        /// <summary>
        /// Reads a RIFF/WAVE file of 16 bit PCM samples, mono or stereo.
        /// </summary>
        private static PcmData LoadWave(string pFileName)
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(pFileName)))
            {
                if (ReadId(reader) != "RIFF")
                    throw new InvalidDataException(pFileName + " is no RIFF file");
                reader.ReadInt32();
                if (ReadId(reader) != "WAVE")
                    throw new InvalidDataException(pFileName + " is no WAVE file");

                PcmData pcm = new PcmData();
                bool fmtFound = false;
                // Chunks follow one another until the data chunk; chunks of odd size are padded
                // by one byte.
                while (true)
                {
                    string id = ReadId(reader);
                    int size = reader.ReadInt32();
                    if (id == "fmt ")
                    {
                        short audioFormat = reader.ReadInt16();
                        pcm.channelCount = reader.ReadInt16();
                        pcm.sampleRate = reader.ReadInt32();
                        reader.ReadInt32();     // byte rate
                        reader.ReadInt16();     // block align
                        short bitsPerSample = reader.ReadInt16();
                        if (audioFormat != 1 || bitsPerSample != 16 || (pcm.channelCount != 1 && pcm.channelCount != 2))
                            throw new InvalidDataException(pFileName + " is no 16 bit PCM mono or stereo file");
                        reader.BaseStream.Seek(size - 16 + (size & 1), SeekOrigin.Current);
                        fmtFound = true;
                    }
                    else if (id == "data")
                    {
                        if (!fmtFound)
                            throw new InvalidDataException(pFileName + " has no fmt chunk before its data");
                        pcm.data = reader.ReadBytes(size);
                        return pcm;
                    }
                    else
                    {
                        reader.BaseStream.Seek(size + (size & 1), SeekOrigin.Current);
                    }
                }
            }
        }

        private static string ReadId(BinaryReader pReader)
        {
            return Encoding.ASCII.GetString(pReader.ReadBytes(4));
        }
    }
}
