 

/// <summary>
/// Calls Messenger.Cleanup whenever this component is disabled, tying that cleanup to its lifetime.
/// </summary>
public sealed class MessengerHelper : UnityEngine.MonoBehaviour
{
	void Awake ()
	{
	}


	public void OnDisable()
	{
		Messenger.Cleanup();
	}
}
