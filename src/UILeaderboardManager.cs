/*
 * Shows the leaderboard. ShowLeaderboard clones EntityTemplate into one row per LeaderboardObject
 * under ScrollContent and records each row in _entityDic. A static update event later sets a row's
 * picture when that entry's texture arrives. Rows are matched by UserId. The map is null until the
 * first ShowLeaderboard, so updates that arrive earlier are ignored.
 */
using Assets.Scripts;
using Assets.Scripts.GlobalScripts;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UILeaderboardManager : MonoBehaviour {
	public GameObject RootPanel;

	public Image Number1Image;
	public Text Number1TextShadow;
	public GameObject Number1Panel;

	public Image Number2Image;
	public Text Number2TextShadow;
	public GameObject Number2Panel;

	public Image Number3Image;
	public Text Number3TextShadow;
	public GameObject Number3Panel;

	public Image Number4Image;
	public Text Number4TextShadow;
	public GameObject Number4Panel;

	public GameObject EntityTemplate;
	public GameObject ScrollContent;

	/// <summary>
	/// Finds the scene's instance on first use and caches it. If there is none, it logs an error
	/// and returns null.
	/// </summary>
	public static UILeaderboardManager Instance
	{
		get {
			if(!_instance) {
				_instance = FindObjectOfType(typeof(UILeaderboardManager)) as UILeaderboardManager;

				if(!_instance) {
					Debug.LogError("There needs to be one active UILeaderboardManager script on a GameObject in your scene.");
				}
			}

			return _instance;
		}
	}

	private Dictionary<LeaderboardObject, GameObject> _entityDic;
	private static UILeaderboardManager _instance;

	void Awake() {
		LeaderboardObject.LeaderboardObjectUpdatedEventHandler += LeaderboardObject_LeaderboardObjectUpdatedEventHandler;
	}

	/// <summary>
	/// Updates for entries with no row, or with a null texture, are dropped. A row whose object has
	/// been destroyed is removed from the map instead of being updated.
	/// </summary>
	private void LeaderboardObject_LeaderboardObjectUpdatedEventHandler(object sender, Assets.Scripts.Model.LeaderboardObjectUpdateEventArgs e) {
		if(_entityDic == null || e.LeaderboardObject == null) {
				return;
			}

		var dicEntity = _entityDic.Keys.FirstOrDefault(en => en.UserId == e.LeaderboardObject.UserId);

		if(dicEntity != null && e.LeaderboardObject.Texture != null) {
			var gameObject = _entityDic[dicEntity];

			if(gameObject == null) {
					_entityDic.Remove(dicEntity);
					return;
				}


			// Set image
			var images = gameObject.GetComponentsInChildren<Image>();
			var facebookImage = images.FirstOrDefault(a => a.name == "FacebookPic");

			if(facebookImage != null) {
				facebookImage.sprite = Sprite.Create(e.LeaderboardObject.Texture, new Rect(0, 0, e.LeaderboardObject.Texture.width, e.LeaderboardObject.Texture.height), new Vector2(0.5f, 0.5f));
			}

		}
	}

	public void ShowLeaderboard(List<LeaderboardObject> leaderboard) {
		if(_entityDic == null) {
				_entityDic = new Dictionary<LeaderboardObject, GameObject>();
			}

		RootPanel.SetActive(true);

		if(leaderboard == null) {
				return;
			}

		// A list whose count equals the number of rows already shown is treated as unchanged.
		// Otherwise every old row is destroyed and the rows are rebuilt in list order, ranked from
		// #1.
		if(leaderboard.Count == _entityDic.Count) {
				return;
			}


		foreach(var item in _entityDic.Values) {
				Destroy(item);
			}

		_entityDic.Clear();

		int no = 1;

		foreach(var entity in leaderboard) {
				var go = Instantiate(EntityTemplate);

				// Set text
				var textMesh = go.GetComponentsInChildren<Text>();

				foreach(var text in textMesh) {
						if(text.name == "NumberText") {
								text.text = "#" + no;
							}
						else {
								// Every other text gets the name's first word, a line break and
								// the score.
								text.text = string.Format("{0}\n{1}", entity.Name.Split(new[] {
												' '
											})[0], entity.Score);
							}
					}

				// Set image
				if(entity.Texture != null) {
						var images = go.GetComponentsInChildren<Image>();
						var facebookImage = images.FirstOrDefault(a => a.name == "FacebookPic");

						if(facebookImage != null) {
								facebookImage.sprite = Sprite.Create(entity.Texture, new Rect(0, 0, entity.Texture.width, entity.Texture.height), new Vector2(0.5f, 0.5f));
							}
					}

				// Reparenting keeps the world scale, so local scale is set back to 1 afterwards.
				go.transform.parent = ScrollContent.transform;
				go.transform.localScale = new Vector3(1, 1, 1);

				// Ugly hack
				if(_entityDic.Keys.Any(en => en.UserId == entity.UserId)) {
						var usrs = _entityDic.Keys.Where(en => en.UserId == entity.UserId).ToList();

						foreach(var usr in usrs) {
								Destroy(_entityDic[usr]);
								_entityDic.Remove(usr);
							}
					}

				_entityDic.Add(entity, go);

				no++;

			}
	}

	public void HideLeaderboard() {
		RootPanel.SetActive(false);
	}

}
