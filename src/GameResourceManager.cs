/*
 * Loads prefabs from Resources by enum member name through a lazily created singleton component.
 */
using UnityEngine;
using System;

public class GameResourceManager : MonoBehaviour {
	public enum GameResource
	{
		DethEffect,
		EffectEnemyDeth,
		EffectGreen,
		EffectOrange,
		EffectPower,
		EffectRed,
		EffectSubbox,
		EffectYellow,
        EffectItem,
        Bullet,
        Enemy,
        Plane,
        Player,
        Road,
        Item,
        UIConnect,
        UIFinish,
        UIGame,
        UIMainMenu,
        UIScore,
        UIReady,
        UIShopping,
        UIPopup,
        TutoPoint,
		TutoSkill,
	};
	
	private static GameResourceManager _instance = null;
	public static GameResourceManager Instance
	{
		get
		{
			// Unity's bool test on an object is false once it is destroyed, so a destroyed
			// instance is looked up or created again.
			if (_instance)
			{
				return _instance;
			}
			else
			{
				_instance= FindObjectOfType(typeof(GameResourceManager)) as GameResourceManager;
				if (!_instance)
				{
					GameObject obj			= new GameObject();
					obj.name				= "_GameResourceManager";
					_instance				= obj.AddComponent<GameResourceManager>();
					// Only a newly created manager survives scene loads; one found in the scene
					// keeps its own lifetime.
					DontDestroyOnLoad(_instance.gameObject);
				}
			}
			return _instance;
		}
	}
	
	public void Init()
	{
	}
	

	public GameObject GetGameResource(GameResource source)
	{
		// The member name is the file name, so EffectRed loads Prefabs/EffectRed; Resources.Load
		// returns null when no such prefab exists.
		string nResourceName = Enum.GetName(source.GetType(), source);
		return Resources.Load<GameObject>("Prefabs/"+nResourceName);
	}
}
