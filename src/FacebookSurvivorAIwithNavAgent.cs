/*
 * A survivor tied to a Facebook friend: it shows the friend's name on a child TextMesh and
 * announces that name when spawned. When saved, it reports a friend rescue instead of the plain
 * survivor-save report of the base class.
 */
using UnityEngine;

public class FacebookSurvivorAIwithNavAgent : SurvivorAiWithNavAgent
{
    TextMesh nameTitle;
    string facebookName = string.Empty;

    protected override void Awake()
    {
        base.Awake();
        nameTitle = GetComponentInChildren<TextMesh>();
    }

    public void SetFacebookName(string fbName)
    {
        facebookName = fbName;
        if(nameTitle!= null)
        {
            nameTitle.text = facebookName;
        }
    }

    protected override void OnSpawned()
    {
        base.OnSpawned();
        // facebookName is empty unless SetFacebookName ran before spawning.
        UIMessage.ShowDropDownMessage(string.Format(Localization.Get("msg-facebook-friend-appear"), facebookName), null, true);
    }

    public override void SurvivorSaved()
    {
        if (isAlive && AIState != SurvivorAIState.Saved)
        {
            AIState = SurvivorAIState.Saved;

            // Both reports pass the GameObject's name, not facebookName; ReportFacebookFriendSaved
            // matches it against each friend mission's SpecifyName, which holds the facebook id.
            GamingManager.SavedTheFriend(name);
            MissionManager.ReportFacebookFriendSaved(name);

            RemoveBulletHoles();

			if (PathologicalGames.PoolManager.Pools ["Humanoid"].IsSpawned (_transform)) {
				PathologicalGames.PoolManager.Pools["Humanoid"].Despawn(_transform);
			} else {
				_gameObject.SetActive (false);
			}
        }
    }
}
