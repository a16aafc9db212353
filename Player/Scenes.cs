using UnityEngine;

namespace Player
{
    // The host's scene set-up: each scene is a short list of prefabs from Assets/Resources, instantiated in this order.
    public static class Scenes
    {
        public static readonly string[] Menu = { "Scenes/MenuScene", "Scenes/MainMenus", "Scenes/GameParams", "Scenes/AudioManager", "Scenes/MenuServices", "Scenes/PremiumServices" };

        public static readonly string[] Main = { "Scenes/GameParams", "Scenes/MainWorld", "Scenes/MainCamera", "Scenes/MainUI", "UI/TutorialUI", "Scenes/MainMenus", "Scenes/MainLevel" };

        public static void Register()
        {
            // The data names the game's components by type: the engine finds them among the loaded assemblies.
            System.Reflection.Assembly.Load("Assembly-CSharp");
            EngineHost.RegisterScene("menu", Menu);
            EngineHost.RegisterScene("main", Main);
        }

        // Sets up the engine with the given save folder and loads the first scene, as the device does at start.
        public static void Start(string in_SaveFolder)
        {
            if (in_SaveFolder != null)
                EngineHost.persistentDataPath = in_SaveFolder;
            Register();
            EngineHost.LoadScene("menu");
        }
    }
}
