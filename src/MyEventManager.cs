/*
 * Routes game-wide events: listeners register per MyEventType on a singleton, and TriggerEvent
 * passes one MyEventData to every listener of that type at once, in the caller's frame. Each
 * type's UnityEvent is created on its first listener.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
/// Concrete subclass of the generic UnityEvent, so events whose listeners take one MyEventData can
/// be stored and created with new.
/// </summary>
[System.Serializable]
public class MyEvent : UnityEvent<MyEventData> { }

public class MyEventManager : MonoBehaviour { // 최상위 이벤트 매니저 - 싱글톤
    public enum MyEventType
    {
        MENU_MAIN,
        MENU_SHOP,
        MENU_DEAD,
        PLAY,
        DISP_UPDATE_COIN,
        DISP_UPDATE_SCORE,
        PLAYER_RESETTING,
        PLAYER_DEAD,
        PLAYER_MOVE,
        PLAYER_ROTATION,
        ENEMY_EXP,
        WEAPON_UPGRADE,
        USE_MAGNET,
        START_GUARD,
        STOP_GUARD,
        REMOVE_UIBODY_WEAPON,
        ATTACH_UIBODY_WEAPON,
        SELECT_UIBODY,
        PUSH_ENEMY,
        STAGE_CLEAR
    };

    private Dictionary<MyEventType, MyEvent> eventDictionary;

    private static MyEventManager _instance;

    public static MyEventManager Instance
    {
        get
        {
            if (!_instance)
            {
                // Reuses an instance already in the scene before creating one.
                _instance = FindObjectOfType(typeof(MyEventManager)) as MyEventManager;

                if (!_instance)
                {
                    GameObject obj = new GameObject();
                    obj.name = "_MyEventManager";
                    _instance = obj.AddComponent<MyEventManager>();
                    // Only a newly created manager survives scene loads; one found in the scene
                    // does not get DontDestroyOnLoad here.
                    DontDestroyOnLoad(_instance.gameObject);
                }
                // Init must run before any StartListening call, found or created, since the
                // dictionary starts out null.
                _instance.Init();
            }

            return _instance;
        }
    }

    void Init()
    {
        // Guarded so repeated calls keep the listeners already registered.
        if (eventDictionary == null)
        {
            eventDictionary = new Dictionary<MyEventType, MyEvent>();
        }
    }

    //Add a new event listener - normal event
    public void StartListening(MyEventType eventName, UnityAction<MyEventData> listener)
    {
        MyEvent thisEvent = null;
        // The event for a type is made on its first listener, so types nobody listens to have no
        // entry.
        if (eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.AddListener(listener);
        }
        else
        {
            thisEvent = new MyEvent();
            thisEvent.AddListener(listener);
            eventDictionary.Add(eventName, thisEvent);
        }
    }
    //Remove event listener - normal event
    public void StopListening(MyEventType eventName, UnityAction<MyEventData> listener)
    {
        MyEvent thisEvent = null;
        if (eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            // Unknown types or listeners never added are ignored; an emptied event stays in the
            // dictionary.
            thisEvent.RemoveListener(listener);
        }

    }

    public void TriggerEvent(MyEventType eventName, MyEventData param)
    {
        MyEvent thisEvent = null;
        // A type with no entry does nothing; param is passed on as given, null included.
        if (eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.Invoke(param);
        }
    }

}
