// Stand-in for the two scene files that the scripts load by name, MainMenu and GamePlay: builds
// in code only the objects and references that the scripts use, filled as the inspector fills
// them. Each object is named after the field that holds it, and fields of one name share it.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    // Objects that the scripts only ever show start hidden.
    static readonly string[] hidden = { "loadingPanel", "description", "selectedMissionImage", "levelObjectives", "musicOffButton", "gamePause", "achievementUnlockedImageObject", "shotStatus", "hints", "showHintText" };
    static Dictionary<string, GameObject> built;

    public static void Register()
    {
        Engine.scenes["MainMenu"] = MainMenu;
        Engine.scenes["GamePlay"] = GamePlay;
    }

    static void MainMenu()
    {
        built = new Dictionary<string, GameObject>();
        Add<SaveManager>("SaveManager");
        Obj("SoundManager").AddComponent<AudioSource>();
        Add<SoundManager>("SoundManager");
        Add<GoogleMobileAdsManager>("GoogleMobileAdsManager");
        Add<UnityAdsManager>("UnityAdsManager");
        Add<HeyzapAdsManager>("HeyzapAdsManager");
        Obj("MainMenuManager").AddComponent<AudioSource>();
        Add<MainMenuManager>("MainMenuManager");
        LevelManager level = Add<LevelManager>("LevelManager");
        for (int i = 0; i < 5; i++)
        {
            Child(Child(level.levelSelectionPanel, "level" + i).AddComponent<Button>().transform, "LockImage");
        }
        level.selectButton.onClick.AddListener(level.OnStartButton);
        MapManager map = Add<MapManager>("MapManager");
        for (int i = 0; i < 2; i++)
        {
            Child(map.mapContentPanel, "map" + i).AddComponent<Button>();
        }
        Obj("musicOffButton");
    }

    static void GamePlay()
    {
        built = new Dictionary<string, GameObject>();
        Obj("GameManager").AddComponent<AudioSource>();
        GameManager game = Add<GameManager>("GameManager");
        game.currentReward = 100;
        game.plusButton.onClick.AddListener(game.OnRefillHealthButton);
        game.multiplyRewardButton.onClick.AddListener(game.OnMultiplayRewardButton);
        Add<ObjectiveManager>("ObjectiveManager");
        Add<MapMarker>("ImportantDocument");
        for (int i = 0; i < 2; i++)
        {
            Obj("enemy" + i).tag = "Flesh";
        }
    }

    static GameObject Obj(string name)
    {
        GameObject o;
        if (!built.TryGetValue(name, out o))
        {
            built[name] = o = new GameObject(name);
            o.SetActive(!Array.Exists(hidden, name.StartsWith));
        }
        return o;
    }

    static GameObject Child(Transform parent, string name)
    {
        GameObject o = new GameObject(name);
        o.transform.parent = parent;
        return o;
    }

    static T Add<T>(string name) where T : Component
    {
        return (T)Fill(Obj(name).AddComponent<T>());
    }

    /// <summary>
    /// Fills the public object fields: a component of the object's own where it has one of that
    /// type, else the object named after the field; arrays get five (tutorialImages three).
    /// </summary>
    static Component Fill(Component c)
    {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            Type type = f.FieldType;
            if (type == typeof(GameObject))
            {
                f.SetValue(c, Obj(f.Name));
            }
            else if (type == typeof(GameObject[]))
            {
                GameObject[] items = new GameObject[f.Name == "tutorialImages" ? 3 : 5];
                for (int i = 0; i < items.Length; i++)
                {
                    items[i] = Obj(f.Name + "[" + i + "]");
                }
                f.SetValue(c, items);
            }
            else if (type == typeof(AudioClip))
            {
                f.SetValue(c, new AudioClip { name = f.Name });
            }
            else if (typeof(Component).IsAssignableFrom(type))
            {
                Component own = type == typeof(Transform) ? null : c.gameObject.GetComponent(type);
                f.SetValue(c, own ?? Obj(f.Name).GetComponent(type) ?? Fill(Obj(f.Name).AddComponent(type)));
            }
        }
        return c;
    }
}
