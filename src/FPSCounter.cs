/*
 * Shows frame timing in the Text on the first child each frame. It displays a running average
 * since the last reset beside a smoothed per-frame value, both based on unscaled time.
 */
using UnityEngine;
using UnityEngine.UI;

// shows frame timing statistics in the Text component of the first child
public class FPSCounter : MonoBehaviour
{
	Text fpsText;

	private float totalDeltaTime, frameDeltaTime; // Time.unscaledDeltaTime
	private float avgMSec, avgFps; // "average" of all frames from beginning
	private float frameMSec, frameFps; // "this" frame's ms and FPS

	private void Awake()
    {
		width = Screen.width;
		height = Screen.height;
		fpsText = transform.GetChild(0).GetComponent<Text>();
	}

	private void Update()
	{
		frameCount++;

		totalDeltaTime += Time.unscaledDeltaTime;
		// This is an exponential moving average with weight 0.1. Right after a reset, steady 16 ms
		// frames read 1.6 ms, then 3.04 ms, climbing toward 16 over a few dozen frames.
		frameDeltaTime += (Time.unscaledDeltaTime - frameDeltaTime) * 0.1f;
		avgMSec = totalDeltaTime / frameCount * 1000;
		avgFps = 1 / (totalDeltaTime / frameCount);
		frameMSec = frameDeltaTime * 1000;
		frameFps = 1 / frameDeltaTime;

		// build the string to output
		text = string.Format("Avg: {0:0.0} ms ({1:0.} fps) Frame: {2:0.0} ms ({3:0.} fps)", avgMSec, avgFps, frameMSec, frameFps);

		fpsText.text = text;
	}

	public void ResetCounter()
	{
		// frameCount is incremented before any division in Update, so zero here never divides by
		// zero.
		frameCount = 0;
		totalDeltaTime = 0;
		frameDeltaTime = 0;
	}

	int width, height;
	int frameCount;
	string text;
}
