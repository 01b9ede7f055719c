/*
 * Keeps the camera on a fixed direction from the origin, at a distance derived from aspect ratio
 * and field of view. It then tilts the camera by device acceleration, or by a fixed default. Tilt
 * input is deadbanded, clamped to rotDeltaMax and smoothed each frame. shake and flash set end
 * times that Update fades out linearly, jittering the position and fading a full-screen white
 * texture built in initFlash.
 */
using System;
using UnityEngine;

public class CameraController : MonoBehaviour {
  protected Camera b_camera;
  
  protected GameObject b_flash;
  protected GUITexture b_guiTexture;
  
  // Used for the screen flash
  protected float flashForce = 1.0f;
  /// <summary>
  /// Far in the past, so no flash or shake is active at start.
  /// </summary>
  protected float lastFlash = -3600f;
  protected float lastFlashDelta;
  
  // Used for shake
  protected float shakeForce = 1.0f;
  protected float lastShake = -3600f;
  protected float lastShakeDelta;
  
  // lock camera to some radius
  public float fixedDist = 190.0f;
  
  public float rotDeltaMax = 45.0f;
  public float defaultAccX = -20.0f;
  public float defaultAccY = 0.0f;
  
  protected float newAccX = -20.0f;
  protected float newAccY;
  protected float accX;
  protected float accY;
  protected float prevAccX;
  protected float prevAccY;
  
  protected Vector3 camDir;
  protected float camDist;
  protected Quaternion camRot;
  
  protected void Awake() {
    
    b_camera =  GetComponent<Camera>();
    // Only the direction from the origin is kept; the distance is recomputed every frame.
    camDir = transform.position.normalized;
    camRot = transform.rotation;
    
    initFlash();
  }
  
  /// <summary>
  /// The flash object is created by this component, so it is destroyed with it too.
  /// </summary>
  protected void OnDestroy() {
    Destroy(b_flash);
  }
  
  // Flash
  protected void initFlash() {
    // A 1x1 white texture stretched to the screen size at creation, with zero alpha until flashed.
    b_flash = new GameObject("Flash");
    b_flash.AddComponent<GUITexture>();
    b_guiTexture = b_flash.GetComponent<GUITexture>();
    b_guiTexture.enabled = false;
    
    Texture2D t2d = new Texture2D(1, 1);
    t2d.SetPixel(0, 0, Color.white);
    t2d.Apply();
    
    b_guiTexture.pixelInset = new Rect(0, 0, Screen.width, Screen.height);
    b_guiTexture.color = new Color(1, 1, 1, 0);
    b_guiTexture.texture = t2d;
  }
  
  protected void Update() {
    // Distance is proportional to tan of half the vertical fov divided by aspect, so wider screens
    // bring the camera closer: with fov 60 and aspect 1.5, 190 / 1.5 * 0.577 is about 73.
    camDist = fixedDist * (1.0f / b_camera.aspect) * Mathf.Tan(Mathf.Deg2Rad * b_camera.fov / 2);
    transform.position = camDir * camDist;
    transform.rotation = camRot;
    
    if(GameConfig.camFixed) {
      newAccX = defaultAccX;
      newAccY = defaultAccY;
    } else {
      newAccX = (Input.acceleration.x - GameConfig.calibrationX) * 90;
      newAccY = (Input.acceleration.y - GameConfig.calibrationY) * 45;
    }

    // Deadband: changes under 2 degrees on X or 1 on Y are ignored to keep sensor noise from
    // jittering the view. The prev values store the reading before clamping.
    if(Mathf.Abs(newAccX - prevAccX) < 2) {
      newAccX = prevAccX;
    }
    if(Mathf.Abs(newAccY - prevAccY) < 1) {
      newAccY = prevAccY;
    }
    prevAccX = newAccX;
    prevAccY = newAccY;
    
    if (newAccX > rotDeltaMax) {
      newAccX = rotDeltaMax;
    } else if (newAccX < -rotDeltaMax) {
      newAccX = -rotDeltaMax;
    }
    
    if (newAccY > rotDeltaMax) {
      newAccY = rotDeltaMax;
    } else if (newAccY < -rotDeltaMax) {
      newAccY = -rotDeltaMax;
    }
    
    // Moves a sixth of the way to the target each frame, an exponential ease.
    accX += (newAccX - accX) / 6;
    accY += (newAccY - accY) / 6;
    
    Vector3 posNew = Quaternion.Euler(-accY, 0, accX) * camDir;
    Quaternion rotNew = camRot * Quaternion.Euler(accX, 0, 0) * Quaternion.Euler(0, accY, 0);
    transform.rotation = rotNew;
    transform.position = posNew * camDist;
    
    if (lastShake > Time.time) {
      // Shake and flash fade linearly, from full strength at the call to zero at the end time.
      float scale = (lastShake - Time.time) / lastShakeDelta;
      transform.position += UnityEngine.Random.insideUnitSphere * shakeForce * scale;
    }
    
    if (lastFlash > Time.time) {
      float scale = (lastFlash - Time.time) / lastFlashDelta;
      b_guiTexture.color = new Color(1, 1, 1, scale * flashForce);
    } else if (b_guiTexture.enabled) {
      b_guiTexture.enabled = false;
    }
  }
  
  public void shake(float delta) {
    shake(delta, 1);
  }
  
  public void shake(float delta, float force) {
    // Non-positive durations are ignored; a new call replaces any running shake.
    if (delta > 0) {
      shakeForce = force;
      lastShakeDelta = delta;
      lastShake = Time.time + delta;
    }
  }
  
  public void flash(float delta) {
    flash(delta, 1);
  }
  
  public void flash(float delta, float force) {
    // Skipped once the flash object is gone.
    if (delta > 0 && b_flash) {
      flashForce = force;
      lastFlashDelta = delta;
      lastFlash = Time.time + delta;
      b_guiTexture.enabled = true;
    }
  }
}
