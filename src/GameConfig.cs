/*
 * Process-wide static settings: network ports, match rules, and display and input options. A
 * static constructor loads saved values on first use, with the field initialisers as defaults, and
 * savePrefs writes them back. getMatchConfig and loadMatchConfig pack a server time and the match
 * rules into a comma-separated string and back, so peers can share them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class GameConfig {
  public const string flurryAPIKey = "YOUR_FLURRY_API_KEY";
  public static string remoteIP		 = "127.0.0.1";
  public static int remotePort		 = 25000;
  public static int listenPort		 = 25000;
  public static bool ai_team0		 = true;
  public static bool ai_team1		 = true;
  public static bool shadowSoccer	 = true;
  public static bool shadowBall		 = true;
  public static bool statusSettingsHardwareInGame;
  public static GameStatus statusGameType;
  public static int scoreLimit		 = 5;
  public static bool powerups		 = true;
  /// <summary>
  /// Read by AIController to tighten shot tolerances and speed up aiming; also carried in the match
  /// config.
  /// </summary>
  public static bool aimHelper		 = true;
  public static bool useNAT;
  public static float volume = 1.0f;
  public static MatchManager.NetworkErrorType networkErrorType;
  public static bool camFixed;
  public static bool vibrate;
  public static bool hasAskedForCalibration;
  /// <summary>
  /// Accelerometer offsets subtracted by CameraController before tilting.
  /// </summary>
  public static float calibrationX;
  public static float calibrationY;

  // Settings saved in an earlier run are read once, when the config is first used.
  static GameConfig() {
    loadPrefs();
  }
  
  /// <summary>
  /// The order is server time, aimHelper, powerups, scoreLimit, read back by index; e.g.
  /// "12.5,True,False,5". Time uses the invariant culture so a comma decimal separator cannot split
  /// it.
  /// </summary>
  public static string getMatchConfig(float serverTime) {
    List<string> cs = new List<string>();
    cs.Add(Convert.ToString(serverTime, CultureInfo.InvariantCulture));
    cs.Add(Convert.ToString(aimHelper));
    cs.Add(Convert.ToString(powerups));
    cs.Add(Convert.ToString(scoreLimit));
    
    string ret = string.Empty;
    foreach (string c in cs) {
      ret += c + ",";
    }
    // Drops the comma appended after the last field.
    return ret.TrimEnd(',');
  }
  
  public static float loadMatchConfig(string config) {
    // Fewer than four fields throw on indexing, and malformed values throw from Convert.
    string[] cs = config.Split(',');
    
    float serverTime = (float) Convert.ToDouble(cs[0], CultureInfo.InvariantCulture);
    aimHelper = Convert.ToBoolean(cs[1]);
    powerups = Convert.ToBoolean(cs[2]);
    scoreLimit = Convert.ToInt32(cs[3]);
    return serverTime;
  }
  
  /// <summary>
  /// Booleans are stored as 0 or 1 integers.
  /// </summary>
  public static void savePrefs() {
    PlayerPrefs.SetInt("shadowSoccer", Convert.ToInt32(shadowSoccer));
    PlayerPrefs.SetInt("shadowBall", Convert.ToInt32(shadowBall));
    PlayerPrefs.SetInt("camFixed", Convert.ToInt32(camFixed));
    PlayerPrefs.SetInt("scoreLimit", scoreLimit);
    PlayerPrefs.SetInt("powerups", Convert.ToInt32(powerups));
    PlayerPrefs.SetInt("aimHelper", Convert.ToInt32(aimHelper));
    PlayerPrefs.SetFloat("volume", volume);
    PlayerPrefs.SetInt("vibrate", Convert.ToInt32(vibrate));
    PlayerPrefs.SetInt("hasAskedForCalibration", Convert.ToInt32(hasAskedForCalibration));
    PlayerPrefs.SetFloat("calibrationX", calibrationX);
    PlayerPrefs.SetFloat("calibrationY", calibrationY);

    PlayerPrefs.Save();
  }
  
  public static void loadPrefs() {
    // Each read falls back to the current value, which on first load is the initialiser.
    shadowSoccer = Convert.ToBoolean(PlayerPrefs.GetInt("shadowSoccer", Convert.ToInt32(shadowSoccer)));
    shadowBall = Convert.ToBoolean(PlayerPrefs.GetInt("shadowBall", Convert.ToInt32(shadowBall)));
    camFixed = Convert.ToBoolean(PlayerPrefs.GetInt("camFixed", Convert.ToInt32(camFixed)));
    scoreLimit = PlayerPrefs.GetInt("scoreLimit", scoreLimit);
    powerups = Convert.ToBoolean(PlayerPrefs.GetInt("powerups", Convert.ToInt32(powerups)));
    aimHelper = Convert.ToBoolean(PlayerPrefs.GetInt("aimHelper", Convert.ToInt32(aimHelper)));
    volume = PlayerPrefs.GetFloat("volume", volume);
    vibrate = Convert.ToBoolean(PlayerPrefs.GetInt("vibrate", Convert.ToInt32(vibrate)));
    hasAskedForCalibration = Convert.ToBoolean(PlayerPrefs.GetInt("hasAskedForCalibration", Convert.ToInt32(hasAskedForCalibration)));
    calibrationX = PlayerPrefs.GetFloat("calibrationX", calibrationX);
    calibrationY = PlayerPrefs.GetFloat("calibrationY", calibrationY);
  }
}
