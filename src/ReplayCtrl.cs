/*
 * Drives a record button for the Replayer screen recorder and hides itself where recording is
 * unsupported. Each click registers the callbacks and then starts or stops recording.
 * isStartRecording changes only through the start and stop success callbacks, and Update reads it
 * each frame to choose which child image shows.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReplayCtrl : MonoBehaviour {

    private bool isStartRecording = false;
    private static ReplayCtrl _instance;

    public static ReplayCtrl instance
    {
        get
        {
            return _instance;
        }
    }

	// Use this for initialization
	void Start () {
        if (_instance == null)
        {
            _instance = this;
        }

        if (!Replayer.IsSupport())
        {
            transform.gameObject.SetActive(false);
        }
	}
	
	// Update is called once per frame
	void Update () {
        if (isStartRecording)
        {
            // Makes the two images alternate every half second while recording: at 1.7 s,
            // floor(3.4) is 3, which is odd, so StartImage shows; at 2.2 s, floor(4.4) is 4, so
            // RecordingImage shows.
            if (Mathf.FloorToInt(Time.time * 2) % 2 == 1)
            {
                transform.Find("StartImage").gameObject.SetActive(true);
                transform.Find("RecordingImage").gameObject.SetActive(false);
            }
            else
            {
                transform.Find("StartImage").gameObject.SetActive(false);
                transform.Find("RecordingImage").gameObject.SetActive(true);
            }
        }
        else
        {
            transform.Find("StartImage").gameObject.SetActive(true);
            transform.Find("RecordingImage").gameObject.SetActive(false);
        }
	}

    public void OnClickReplay()
    {
        // Callbacks are assigned on every click, so the Replayer always reports back to this
        // component before any start or stop request.
        Replayer.startSuccessCallback = startSuccessCallback;
        Replayer.startFailedCallback = startFailedCallback;
        Replayer.stopSuccessCallback = stopSuccessCallback;
        Replayer.stopFailedCallback = stopFailedCallback;
        Replayer.stopUnexpectedCallback = stopUnexpectedCallback;
        Replayer.showPreviewCallback = showPreviewCallback;
        Replayer.closePreviewCallback = closePreviewCallback;

        if (isStartRecording)
            StopRecord();
        else
            StartRecord();
    }

    public void StopRecord()
    {
        Replayer.StopRecord();
    }

    public void StartRecord()
    {
        // If the Replayer is already recording while this flag is false, the click only discards
        // that recording, so a further click is needed to start a new one.
        if (Replayer.IsRecording())
            Replayer.StopAndDiscardRecord();
        else
            Replayer.StartRecord();
    }

    #region Replayer Callback

    void startSuccessCallback(string ret)
    {
        isStartRecording = true;
    }

    void startFailedCallback(string ret)
    {

    }

    void stopSuccessCallback(string ret)
    {
        isStartRecording = false;
    }

    void stopFailedCallback(string ret)
    {

    }

    void stopUnexpectedCallback(string ret)
    {

    }

    void showPreviewCallback(string ret)
    {
        // Freezes game time and background music while the preview is open; closePreviewCallback
        // undoes both.
        AudioManager.Instance.PauseBgm();
        Time.timeScale = 0f;
    }

    void closePreviewCallback(string ret)
    {
        // Closing the preview also discards the recording.
        Time.timeScale = 1f;
        AudioManager.Instance.ResumeBgm(false);
        Replayer.DiscardRecord();
    }
    #endregion
}
