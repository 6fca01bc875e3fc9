/*
 * Renders one leaderboard row. Init caches the Red and Blue child markers and the Score, Rank and
 * Name labels. SetData fills them from a LeaderBoardEntity, shows exactly one marker, and tints
 * the labels when the row belongs to the user.
 */
using UnityEngine;

using SuperShoot.LeaderBoard;

public class RankItemRenderer : MonoBehaviour {
	private Transform _red, _blue;
	private UILabel _nameLabel, _rankLabel, _scoreLabel;
	private bool _initialized = false;
	#region Initialization
	void Awake() {
		// The guard limits the child lookups to a single run.
		if (_initialized) {
			return;
		}
		_initialized = true;
		Init();
	}
	void Init() {
		_red = transform.FindChild("Red");
		_blue = transform.FindChild("Blue");
		_scoreLabel = transform.FindChild("Labels/Score").GetComponent<UILabel>();
		_rankLabel = transform.FindChild("Labels/Rank").GetComponent<UILabel>();
		_nameLabel = transform.FindChild("Labels/Name").GetComponent<UILabel>();
	}
	#endregion
	/// <summary>
	/// Awake must have run first, so that the cached references exist.
	/// </summary>
	public void SetData(LeaderBoardEntity data, bool isUser) {
		_scoreLabel.text = data.distance.ToString();
		_nameLabel.text = data.memberName;
		_rankLabel.text = data.index.ToString();
		if (data.IsRed) {
			_red.gameObject.SetActive(true);
			_blue.gameObject.SetActive(false);
		} else {
			_red.gameObject.SetActive(false);
			_blue.gameObject.SetActive(true);
		}
		if (isUser) {
			// The user's row gets one fixed colour on all three labels; any other row is set back
			// to white.
			_nameLabel.color = new Color(0.215f, 0.529f, 0.094f);
			_scoreLabel.color = new Color(0.215f, 0.529f, 0.094f);
			_rankLabel.color = new Color(0.215f, 0.529f, 0.094f);
		} else {
			_nameLabel.color = new Color(1f,1f,1f);
			_scoreLabel.color = new Color(1f,1f,1f);
			_rankLabel.color = new Color(1f,1f,1f);
		}
	}
}
