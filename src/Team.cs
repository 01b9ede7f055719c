/*
 * One side of the match. It holds its pawns, its score and the gate it attacks. Pawns are added by
 * name, which marks the setter, the nearest and farthest pawns and the goalie. buildAI then uses
 * those roles and the shared pair list to link teammates, and aiFindShootTarget uses them to
 * choose between a goal shot and a pass.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Team
{
	protected bool isAI;
	protected TeamManager teamManager;
	protected GameObject oppositeGate;
	protected GameObject setterSoccer;
	protected GameObject nearestSoccer;
	protected GameObject farthestSoccer;
	protected float maxSoccerDist;
	
	protected List<SoccerPawn> soccers = new List<SoccerPawn>();

	protected int teamID = -1;
	public int score = 0;
	public string networkPlayerID;
	public Material material;

	/// <summary>
	/// Ball offset from a pawn; its z is flipped for team 1 because that team faces the other way.
	/// </summary>
	protected Vector3 ballPosDelta = new Vector3(0, 1, 1);
	
	public Team()
	{
	
	}
	
    public void init(TeamManager delegateTeamManager, int id) 
	{
		teamManager = delegateTeamManager;
		teamID = id;
		// Each team attacks the other team's gate, found by name in the scene.
		string oppositeGateName = teamID == 0 ? "gate-t1" : "gate-t0";
		oppositeGate = GameObject.Find(oppositeGateName);
		if(!oppositeGate) Debug.LogWarning("Can't find " + oppositeGateName);
	}
	
	public int getID()
	{
		return teamID;
	}
	
	public void resetScore()
	{
		score = 0;
	}
	
	public Vector3 getSetterBallPos()
	{
		Vector3 delta = ballPosDelta;
		if(teamID != 0) delta.z = -delta.z;
		// Needs setterSoccer, which addSoccer sets only for a pawn whose name contains "p4".
		return setterSoccer.transform.position + delta;
	}

	public Vector3 getNearestSetterBallPos(Vector3 pos)
	{	
		Vector3 delta = ballPosDelta;
		if(teamID != 0) delta.z = -delta.z;
		
		float minDist = float.MaxValue;
		SoccerPawn minPawn = null;
		foreach(SoccerPawn soccer in soccers)
		{
			float dist = (soccer.transform.position - pos).sqrMagnitude;
			if(dist < minDist)
			{
				minDist = dist;
				minPawn = soccer;
			}
		}	
		// With no pawns added, minPawn stays null and this line throws.
		return minPawn.transform.position + delta;
	}
	
	
	protected float aiCalcPassForce(Vector3 soccer1, Vector3 soccer2)
	{
		return ((soccer1 - soccer2).magnitude * 0.25f);
	}
	
	protected float aiCalcGoalForce(Vector3 soccer, Vector3 gate)
	{
		return ((soccer - gate).magnitude * 1.2f);
	}
	
	protected Vector3 aiCalcGateGoalPos(GameObject gate)
	{
		Vector3 pos = gate.transform.position;
		// Aims at a random x within half the gate's width either side of its center.
		pos.x += (1 - 2 * UnityEngine.Random.value) * (gate.transform.localScale.x / 2);
		return pos;
	}
	
	public bool aiFindShootTarget(AIController aiController, out Vector3 shootTarget, out float shootForce)
	{
		if(aiController.likedControllers.Count == 0)
		{
			Debug.LogError("No linked AI teammate in " + aiController.name);
			shootTarget = Vector3.zero;
			shootForce = 0;
			return false;
		}

		// The goal-shot chance goes linearly from 0.7 at the nearest pawn's spot to 0.05 at
		// maxSoccerDist, and Lerp clamps it. Halfway there, it is 0.375.
		float ownGoalProb = Mathf.Lerp(0.7f, 0.05f, (aiController.transform.position - nearestSoccer.transform.position).magnitude / maxSoccerDist);
		
		if(UnityEngine.Random.value <= ownGoalProb)
		{
			shootTarget = aiCalcGateGoalPos(oppositeGate);
			shootForce = aiCalcGoalForce(aiController.transform.position, shootTarget);
		}
		else
		{
			float minDist = float.MaxValue;
			GameObject closestSoccer = null;
			// Picks the linked teammate closest to the attacked gate, by squared distance.
			foreach(GameObject liked in aiController.likedControllers)
			{
				float dist = (liked.transform.position - oppositeGate.transform.position).sqrMagnitude;
				if(dist < minDist) {
					minDist = dist;
					closestSoccer = liked;
				}
			}
			
			// 80% of passes go to that teammate; the rest go to a random linked one.
			if(UnityEngine.Random.value <= 0.8f)
			{
				shootTarget = closestSoccer.transform.position;
			}
			else
			{
				int randomIndex = Mathf.FloorToInt(UnityEngine.Random.value * aiController.likedControllers.Count);
				// Guards the case where Random.value returns exactly 1, which would index one past
				// the end.
				if(randomIndex >= aiController.likedControllers.Count) randomIndex = aiController.likedControllers.Count - 1;
				shootTarget = aiController.likedControllers[randomIndex].transform.position;
			}
			shootForce = aiCalcPassForce(aiController.transform.position, shootTarget);
		}
		
		return true;
	}
	
	public GameObject getOppositeGate()
	{
		return oppositeGate;
	}
	
	public void addSoccer(SoccerPawn soccerPawn)
	{
		if(soccerPawn)
		{
			soccers.Add(soccerPawn);
			soccerPawn.setTeam(this);
			
			// AI control is attached when the pawn is added, so buildAI can later find the
			// controller on each pawn.
			if((teamID == 0 && GameConfig.ai_team0) || (teamID == 1 && GameConfig.ai_team1))
				soccerPawn.gameObject.AddComponent<AIController>();
			
			if(soccerPawn.transform.childCount > 0)
			{
				// The first child is the body model. Its second child is tinted with the team
				// material, and team 1's body is turned 180° to face the other way.
				Transform maleTransform = soccerPawn.transform.GetChild(0);
				if(maleTransform.childCount > 1)
				{
					Transform armHead = maleTransform.GetChild(1);
					MeshRenderer armHeadMesh = armHead.GetComponent<MeshRenderer>();
					Renderer armHeadRenderer = armHeadMesh.renderer;
					if(armHeadRenderer) armHeadRenderer.material = material;
				}
				if(teamID == 1) maleTransform.rotation = Quaternion.AngleAxis(180,Vector3.up);
			}
			
			// Checked in this order because "p10" also contains "p1": a p10 pawn is taken as
			// nearest before the p1 test can claim it.
			if(soccerPawn.name.IndexOf("p4") >= 0)
			{
				setterSoccer = soccerPawn.gameObject;
			}
			else if(soccerPawn.name.IndexOf("p10") >= 0)
			{
				nearestSoccer = soccerPawn.gameObject;
			}
			else if(soccerPawn.name.IndexOf("p1") >= 0)
			{
				farthestSoccer = soccerPawn.gameObject;
			}
			else if(soccerPawn.name.IndexOf("p0") >= 0 && (soccerPawn.GetComponent<AIController>() != null))
			{
				soccerPawn.GetComponent<AIController>().isGoalie = true;
			}
		}
		else
			Debug.LogWarning("Bad SoccerPawn: " + soccerPawn);
	}
	
	public bool isAIPlayer()
	{
		return isAI;
	}
	
	public void buildAI()
	{
		networkPlayerID = "bot";
		isAI = true;
		
		// Needs both nearestSoccer and farthestSoccer set by addSoccer first; this distance scales
		// the goal-shot chance.
		maxSoccerDist = (nearestSoccer.transform.position - farthestSoccer.transform.position).magnitude;
		
		Dictionary<string, List<string>> soccerRelations = getSoccerAIRelations();
		foreach(SoccerPawn soccer in soccers)
		{
			AIController aiController =	soccer.gameObject.GetComponent<AIController>();
			List<string> liked = null;
			// Pawns with no entry in the relations keep an empty linked list, and
			// aiFindShootTarget then returns false for them.
			if(soccerRelations.TryGetValue(soccer.name, out liked))
			{
				foreach(string likedSoccerName in liked)
				{
					GameObject likedSoccerGO = GameObject.Find(likedSoccerName);
					aiController.likedControllers.Add(likedSoccerGO);
				}
			}
		}	
	}
	
	
	public Dictionary<string, List<string>> getSoccerAIRelations()
	{
		Dictionary<string, List<string>> soccerRelations = new Dictionary<string, List<string>>();
		
		string teamName = "t" + teamID;
		
		List<string> aiPairs = teamManager.getMatchManager().aiPairs;
		// aiPairs is a flat list of name pairs written for team 0. Each "t0" is renamed to this
		// team, and the link is stored both ways without duplicates. For team 1, a pair (A, B)
		// makes A like B and B like A under their "t1" names.
		for(int i = 0 ; i < aiPairs.Count; i += 2)
		{
			string key = aiPairs[i];
			string value = aiPairs[i+1];
			List<string> liked = null;
			
			string k =  key.Replace("t0", teamName);
			string v = value.Replace("t0", teamName);
			if(!soccerRelations.TryGetValue(k, out liked))
			{
				liked = new List<string>();
				soccerRelations.Add(k, liked);
			}
			if(!liked.Contains(v)) liked.Add(v);
			
			liked = null;
			k =  value.Replace("t0", teamName);
			v = key.Replace("t0", teamName);
			if(!soccerRelations.TryGetValue(k, out liked))
			{
				liked = new List<string>();
				soccerRelations.Add(k, liked);
			}
			if(!liked.Contains(v)) liked.Add(v);
		}
		
		return soccerRelations;
	}
}
