using UnityEngine;

public class UILabelFPS : MonoBehaviour{

    public float updateInterval = 0.5f;
    float accum = 0; // FPS accumulated over the interval
    int frames = 0; // Frames drawn over the interval
    float timeleft; // Left time for current interval

    void Start()
    {
		// Label and script both start switched off, so no readout appears until something enables
		// them.
		GetComponent<UILabel>().enabled = this.enabled = false;
		
        timeleft = updateInterval;
    }

    void Update()
    {
        timeleft -= Time.deltaTime;
        // Adds time scale over frame time for each frame. At a 0.5 interval with 30 frames of 1/60
        // s and scale 1, accum is 1800 and fps is 60.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
			float fps = accum/frames;
			UILabel label = GetComponent<UILabel>();
			label.text = fps.ToString();
            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }
    }
}
