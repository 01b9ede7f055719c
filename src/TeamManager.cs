/*
 * Owns both teams and the steps that fill them. init finds the MatchManager, creates both teams
 * with their materials and gate targets, and decides which team this peer controls. buildTeams
 * then spawns pawns only for teams owned by this peer. onSoccersCreated matches every pawn in the
 * scene to its spawn point, renames it, hands it to a team by name and finally builds the AI. init
 * must run first, since the later steps read teams and networkPlayerID.
 */
using UnityEngine;
using System;

public class TeamManager
{
	protected Team[] teams;
	public Material matTeam0;
	public Material matTeam1;

	protected MatchManager matchManager;
	
	public TeamManager()
	{
		
	}
	
	public void init() 
	{
		matchManager = UnityEngine.Object.FindObjectOfType(typeof(MatchManager)) as MatchManager;
		
		teams = new Team[2];
		teams[0] = new Team();
		teams[1] = new Team();
		
		teams[0].material = matTeam0;
		teams[1].material = matTeam1;
		
		for(int i = 0 ; i < teams.Length; i++)
		{
			teams[i].init(this, i);
		}
		
		setNetworkPlayerID();
	}
	
	public Team getOpposite(Team team)
	{
		if(team == teams[0])return teams[1];
		else if(team == teams[1])return teams[0];
		else Debug.LogWarning("Bad opposite team " + team);
		return null;
	}
	
	public Team[] getTeams()
	{
		return teams;
	}
	
	public Team onGoal(GatePawn gatePawn)
	{
		Team teamGoaled = null;
		// The gate hit is matched to the team attacking it; that team scores, and the team
		// defending that gate is returned. Null is returned when no gate matches.
		if(teams[0].getOppositeGate() == gatePawn.gameObject)
		{
			teams[0].score++;
			teamGoaled = teams[1];
		}
		else if(teams[1].getOppositeGate() == gatePawn.gameObject)
		{
			teams[1].score++;
			teamGoaled = teams[0];
		}
		else
		{
			Debug.LogWarning("Can't match gates: " + teams[0].getOppositeGate() + " and " + teams[1].getOppositeGate() + " to " + gatePawn);
		}
		
		return teamGoaled;
	}
	
	public int getMaxScore()
	{
		return teams[0].score > teams[1].score ? teams[0].score : teams[1].score;
	}
	
	public MatchManager getMatchManager()
	{
		return matchManager;
	}
	
	public void setNetworkPlayerID()
	{
		if(matchManager.isNetworkGame())
		{
			// In a network game the host owns team 0 and the client team 1. Offline, both teams
			// share the local ID, so this peer spawns both.
			teams[matchManager.isGameHost() ? 0 : 1].networkPlayerID = matchManager.getNetworkPlayerID();
		}
		else
		{
			teams[0].networkPlayerID = teams[1].networkPlayerID = matchManager.getNetworkPlayerID();
		}
	}
	
	public void buildTeams()
	{	
		GoalieController[] goalies = UnityEngine.Object.FindObjectsOfType(typeof(GoalieController)) as GoalieController[];
		SpawnPoint[] spawns = UnityEngine.Object.FindObjectsOfType(typeof(SpawnPoint)) as SpawnPoint[];
		foreach(SpawnPoint spawn in spawns)
		{
			if(spawn.prefab == null || spawn.prefab.GetComponent<SoccerPawn>() == null) continue;
			
			if(spawn.teamID < 0 || spawn.teamID >= teams.Length)
			{
				Debug.LogWarning("Bad teamID on spawn " + spawn.name + " in pos: " + spawn.transform.position);
				// A bad teamID ends the whole loop, so later spawn points are not instantiated.
				return;
			}
			
			GameObject goPawn = null;
			if(teams[spawn.teamID].networkPlayerID == matchManager.getNetworkPlayerID())
			{
				goPawn = spawn.instantiate(matchManager.isNetworkGame());
				
				// if current Team has a Goalie, add it to a game object
				foreach(GoalieController goalie in goalies)
				{
					if(goalie.goalieSpawnPoint != null && goalie.goalieSpawnPoint == spawn)
					{
						goalie.setGoalie(goPawn);
						// Clearing the link makes a goalie take only the first pawn spawned at its
						// point.
						goalie.goalieSpawnPoint = null;
					}
				}
			}
		}
	}
	
	protected void buildAI()
	{
		if(GameConfig.ai_team0) teams[0].buildAI();
		if(GameConfig.ai_team1) teams[1].buildAI();
	}
	
	public void onSoccersCreated()
	{
		SoccerPawn[] pawnsToAdd = UnityEngine.Object.FindObjectsOfType(typeof(SoccerPawn)) as SoccerPawn[];
		
		SpawnPoint[] spawns = UnityEngine.Object.FindObjectsOfType(typeof(SpawnPoint)) as SpawnPoint[];
		foreach(SpawnPoint spawn in spawns)
		{
			// Only spawn points whose name contains "soccer" take part in matching.
			if(spawn.name.IndexOf("soccer") < 0) continue;
			
			SoccerPawn closestPawn = null;
			float minDist = float.MaxValue;
			foreach(SoccerPawn p in pawnsToAdd)
			{
				float dist = (p.transform.position - spawn.transform.position).sqrMagnitude;
				if(dist < minDist)
				{
					minDist = dist;
					closestPawn = p;
				}
			}
			
			if(closestPawn != null)
			{
				// The pawn takes the spawn point's name without "-todelete". Team and role are
				// later read from this name.
				closestPawn.name = spawn.name.Replace("-todelete", string.Empty);
				addSoccer(closestPawn);
			}
			else
				Debug.LogWarning("Can't find related soccer for " + spawn);
			// The spawn point is removed whether or not a pawn was matched.
			spawn.destroy();
		}
		
		// Runs after every pawn is added, because Team.buildAI needs the nearest and farthest
		// pawns.
		buildAI();
	}
	
	// add each soccer pawn to right team by checking name (if has "t0" or "t1")
	protected void addSoccer(SoccerPawn soccer)
	{
		// "t0" is tested first, so a name containing both goes to team 0.
		if(soccer.gameObject.name.IndexOf("t0") >= 0)
		{
			teams[0].addSoccer(soccer);
		}
		else if(soccer.gameObject.name.IndexOf("t1") >= 0)
		{
			teams[1].addSoccer(soccer);
		}
		else
			Debug.LogWarning("Bad SoccerPawn name: " + soccer.name);
	}
}
