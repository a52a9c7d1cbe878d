/*
 * Keeps a set of formation toggles in sync with a team's formation. Init records the team, turns
 * on only the toggle matching its formation, hooks each toggle's activation, and listens for the
 * team's formation changes. An activated toggle asks the cache to set its formation. The team's
 * change event then turns the matching toggle on and raises OnFormationChanged. The team
 * subscription is removed on destroy.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class FormationController : MonoBehaviour { 

    public FormationEvent OnFormationChanged;

    public List<FormationToggle> FormationToggles;

    private Team mTeam;
    private List<Toggle> mToggles;
    private Formation mCurrentFormation;


	/// <summary>
	/// Only entries that carry a Toggle component are kept, so EnableToggles reaches just those.
	/// </summary>
	private void Awake() {
		mToggles = new List<Toggle>();
		for( int i = 0; i < FormationToggles.Count; ++i ) {
			Toggle toggle = FormationToggles[i].GetComponent<Toggle>();
			if( toggle != null ) {
				mToggles.Add( toggle );
			}
		}
	}

	private void OnDestroy() {
		if( mTeam != null ) {
			Unsubscribe( mTeam );
		}
	}

	public void Init( Team team ) {
		mTeam = team;
		SetupFormation( mTeam );
		Subscribe( mTeam );
	}

	public void EnableToggles( bool enable ) {
		for( int i = 0; i < mToggles.Count; ++i ) {
			mToggles[i].interactable = enable;
		}
	}

	private void OnFormationChange( Team team ) {
		mCurrentFormation = team.Formation;
		// When no toggle carries the new formation, no toggle changes, but OnFormationChanged is
		// still raised.
		FormationToggle foundFormation = FormationToggles.Find(x => x.Formation == team.Formation);
		if( foundFormation != null )
		{
			Toggle toggle = foundFormation.GetComponent<Toggle>();
			if( toggle != null && !toggle.isOn )
			{
				toggle.isOn = true;
			}
		}
		if( OnFormationChanged != null ) {
			OnFormationChanged.Invoke( mCurrentFormation );
		}
	}

	private void OnToggleActivated( FormationToggle toggle ) {
		// A toggle for the formation already in use makes no cache request.
		if( toggle.Formation != mCurrentFormation ) {
			Singleton<Cache>.Instance.SetTeamFormation( toggle.Formation );
		}
	}


	private void SetupFormation( Team team ) {
		mCurrentFormation = team.Formation;

		for( int i = 0; i < FormationToggles.Count; ++i ) {
			FormationToggle formationToggle = FormationToggles[i];
			Toggle toggle = formationToggle.GetComponent<Toggle>();
			if( toggle != null ) {
				if( formationToggle.Formation == mCurrentFormation ) {
					toggle.isOn = true;
				}
				else {
					toggle.isOn = false;
				}
				Subscribe( formationToggle );
			}
		}
	}

	private void Subscribe( Team team ) {
		team.OnFormationChange += OnFormationChange;
	}

	private void Unsubscribe( Team team ) {
		team.OnFormationChange -= OnFormationChange;
	}

	private void Subscribe( FormationToggle toggle ) {
		toggle.OnToggleActivated += OnToggleActivated;
	}

	private void Unsubscribe( FormationToggle toggle ) {
		toggle.OnToggleActivated -= OnToggleActivated;
	}

  
}
