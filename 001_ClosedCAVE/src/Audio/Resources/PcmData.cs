/*
 * Holds raw PCM audio bytes with channel count and sample rate.
 */
namespace ClosedCAVE.Audio.Resources {
    public struct PcmData {
		public byte[] data;
		public int channelCount;
		public int sampleRate;
	};
}
