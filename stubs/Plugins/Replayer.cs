// Stand-in for the device screen-recording (replay) SDK: keeps the recording state and calls the callbacks the
// game binds; it records nothing, so there is never a preview to show.
using System;

public static class Replayer
{
	public static Action<string> startSuccessCallback;
	public static Action<string> startFailedCallback;
	public static Action<string> stopSuccessCallback;
	public static Action<string> stopFailedCallback;
	public static Action<string> stopUnexpectedCallback;
	public static Action<string> showPreviewCallback;
	public static Action<string> closePreviewCallback;

	static bool recording;

	public static bool IsSupport()
	{
		return true;
	}

	public static bool IsRecording()
	{
		return recording;
	}

	public static void StartRecord()
	{
		Report(recording ? startFailedCallback : startSuccessCallback);
		recording = true;
	}

	public static void StopRecord()
	{
		Report(recording ? stopSuccessCallback : stopFailedCallback);
		recording = false;
	}

	public static void StopAndDiscardRecord()
	{
		StopRecord();
	}

	public static void DiscardRecord()
	{
	}

	static void Report(Action<string> callback)
	{
		if (callback != null)
		{
			callback("");
		}
	}
}
