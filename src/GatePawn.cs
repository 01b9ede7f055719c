using UnityEngine;

public class GatePawn : MonoBehaviour
{
    protected MatchManager matchManager;

    protected void Awake()
    {
        matchManager = (MatchManager)FindObjectOfType(typeof(MatchManager));
    }

    protected void OnTriggerEnter(Collider collider)
    {
        // entrou dentro do trigger do gate
        BallPawn ball= collider.GetComponent<BallPawn>();

        if( ball)
        {
            // Setting this also makes OnDisable play the goal effect instead of the destroy
            // effect.
            ball.goalBall = true; // evitar colisão com outros Gates

            // call mm for all
            if( matchManager.isGameHost())
                matchManager.onGoal(this, ball);
        }
    }
}
