using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ClosedCAVE.Audio;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The audio mixer's jobs, with OpenAL Soft writing what it plays to a wave file (no sound card
    /// here).
    /// </summary>
    public class AudioTests
    {
        [Fact]
        public void PlaySoundPlaysTheWaveFileAndUpdateReturnsItsSourceToThePool()
        {
            string dir = Path.Combine(Path.GetTempPath(), "AudioTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string output = Path.Combine(dir, "out.wav");
            string config = Path.Combine(dir, "alsoft.conf");
            File.WriteAllText(config, "[wave]\nfile = " + output + "\n");
            // OpenAL Soft reads these when it opens its first device, in Init.
            Environment.SetEnvironmentVariable("ALSOFT_DRIVERS", "wave");
            Environment.SetEnvironmentVariable("ALSOFT_CONF", config);
            string tone = Path.Combine(dir, "tone.wav");
            WriteTone(tone, 22050, 0.3);

            AudioMixer mixer = AudioMixer.Instance;
            mixer.Init();
            Assert.True(mixer.mInitialized);
            // The pool is a stack: the source freed last is the one PlaySound takes.
            int top = mixer.RequestSource();
            mixer.FreeSource(top);
            mixer.PlaySound(tone);

            mixer.Update();
            int source = mixer.RequestSource();
            Assert.NotEqual(top, source);    // still playing
            mixer.FreeSource(source);
            Stopwatch watch = Stopwatch.StartNew();
            while (source != top && watch.ElapsedMilliseconds < 3000)
            {
                Thread.Sleep(20);
                mixer.Update();
                source = mixer.RequestSource();
                mixer.FreeSource(source);
            }
            Assert.Equal(top, source);

            // The device goes on writing silence, which pushes the sound's end out to the file.
            Thread.Sleep(300);
            int rate, first = -1, last = -1;
            float peak = 0;
            // The header is final only once the device closes: float samples, stereo, from byte 68.
            using (BinaryReader reader = new BinaryReader(File.Open(output, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                reader.BaseStream.Seek(24, SeekOrigin.Begin);
                rate = reader.ReadInt32();
                reader.BaseStream.Seek(68, SeekOrigin.Begin);
                for (int frame = 0; reader.BaseStream.Length - reader.BaseStream.Position >= 8; frame++)
                {
                    float left = Math.Abs(reader.ReadSingle()), right = Math.Abs(reader.ReadSingle());
                    peak = Math.Max(peak, Math.Max(left, right));
                    if (left > 0.01f || right > 0.01f)
                    {
                        if (first < 0)
                            first = frame;
                        last = frame;
                    }
                }
            }
            Assert.True(peak > 0.1f, "peak " + peak);
            Assert.InRange((last - first) / (double)rate, 0.27, 0.33);
            Directory.Delete(dir, true);
        }

        /// <summary>Writes a 440 Hz tone as a 16 bit mono PCM wave file.</summary>
        private static void WriteTone(string pFileName, int pRate, double pSeconds)
        {
            int count = (int)(pRate * pSeconds);
            using (BinaryWriter writer = new BinaryWriter(File.Create(pFileName)))
            {
                writer.Write("RIFF".ToCharArray());
                writer.Write(36 + 2 * count);
                writer.Write("WAVEfmt ".ToCharArray());
                writer.Write(16);
                writer.Write((short)1);         // PCM
                writer.Write((short)1);         // mono
                writer.Write(pRate);
                writer.Write(2 * pRate);        // byte rate
                writer.Write((short)2);         // block align
                writer.Write((short)16);
                writer.Write("data".ToCharArray());
                writer.Write(2 * count);
                for (int i = 0; i < count; i++)
                    writer.Write((short)(16000 * Math.Sin(2 * Math.PI * 440 * i / pRate)));
            }
        }
    }
}
