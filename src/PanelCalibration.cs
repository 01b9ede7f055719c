/*
 * Calibrates tilt. On enable it samples accelerometer x and y about every half second for five
 * seconds, showing a countdown. It then stores the averages in GameConfig as the calibration and
 * hides itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelCalibration : MonoBehaviour {
	public UILabel 	Label;

	private float 	startTime;
	
	private float 	sampleInterval;
	private float 	nextSampleTime;
	private float 	endTime;
	
	private List<float> ax;
	private List<float> ay;

	private float averagex;
	private float averagey;

	private bool 	readState;
	
	void OnEnable () {
		StartCalibration();
	}

	void StartCalibration () {
		sampleInterval 	= 0.5f;
		nextSampleTime 	= Time.time;
		endTime 	= nextSampleTime + 5f;
		
		ax = new List<float>();
		ay = new List<float>();

		readState = true;
		
		startTime = Time.time;
	}
	
	void Update () {
		if (readState){
			ReadData();
		}
	}
	

	void ReadData(){
		
		if(Time.time > nextSampleTime){
			
			nextSampleTime = Time.time + sampleInterval;
			
			ax.Add(Input.acceleration.x);
			ay.Add(Input.acceleration.y);

			// E.g. a first sample just after the start gives about 5.5, floored to 5; a sample 4.6
			// seconds in gives 0.9, shown as 0.
			float rest = 5.0f - (nextSampleTime - 1 - startTime);

			rest = Mathf.Floor(rest);
			
			Label.text = Localization.instance.Get("Wait") + rest.ToString();

		}
		
		// Only a sample moves nextSampleTime, so the lists are never empty here; at half-second
		// spacing this ends after roughly ten samples.
		if (nextSampleTime > endTime){
			averagex = GetAverage(ax);
			averagey = GetAverage(ay);
			
			readState = false;

			GameConfig.calibrationX = averagex;
			GameConfig.calibrationY = averagey;
			GameConfig.hasAskedForCalibration = true;
			
			print(averagex + " " + averagey);
			
			GUITools.SetActiveState(gameObject, false);
		}
	}
	
	float GetAverage(List<float> l){ 
		float result = 0;
		
		foreach(float v in l){
			result += v;	
		}
		
		result = result / l.Count;
		
		return result;
		
	} 	
}
