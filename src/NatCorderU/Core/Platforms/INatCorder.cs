/*
 * Recorder contract: start with configuration, callback and audio source; AcquireFrame returns the
 * Frame type CommitFrame accepts; samples carry timestamps.
 */
namespace NatCorderU.Core.Platforms
{
	public interface INatCorder
	{
		bool IsRecording
		{
			get;
		}
		void StartRecording(Configuration configuration, VideoCallback videoCallback, IAudioSource audioSource);
		void StopRecording();
		Frame AcquireFrame();
		void CommitFrame(Frame frame);
		void CommitSamples(float[] sampleBuffer, long timestamp);
	}
}
