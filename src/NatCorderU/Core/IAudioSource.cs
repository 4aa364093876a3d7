/*
 * Disposable audio source exposing read-only integer sampleRate, sampleCount and channelCount.
 */
using System;
namespace NatCorderU.Core
{
	public interface IAudioSource : IDisposable
	{
		int sampleRate
		{
			get;
		}
		int sampleCount
		{
			get;
		}
		int channelCount
		{
			get;
		}
	}
}
