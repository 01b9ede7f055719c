using UnityEngine;

public class PowerupManager
{
  protected MatchManager matchManager;

  public void init()
  {
    matchManager = (MatchManager)GameObject.FindObjectOfType(typeof(MatchManager));
  }

  public void instantiatePowerups()
  {
    SpawnPoint[] sps = GameObject.FindObjectsOfType(typeof(SpawnPoint)) as SpawnPoint[];

    foreach(SpawnPoint sp in sps)
    {
      // Only neutral spawn points, with team id -1, spawn power-ups; the host creates them when
      // power-ups are switched on, but every peer removes the marker.
      if (sp.teamID != -1)
        continue;

      //spawn power
      if (matchManager.isGameHost() && GameConfig.powerups)
        sp.instantiate(matchManager.isNetworkGame());

      //destroy spawning asset
      sp.destroy();
    }
  }
}
