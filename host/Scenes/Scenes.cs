using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>Every scene the code loads or a snapshot names, by name, with its builder.</summary>
    public static class Scenes
    {
        public static void Register()
        {
            SceneManager.RegisterBuilder("PreScene", PreScene.Build);
            SceneManager.RegisterBuilder("Persistence", Persistence.Build);
            SceneManager.RegisterBuilder("Main Menu", MainMenuScene.Build);
            SceneManager.RegisterBuilder("ExplorationBase", ExplorationBase.Build);
        }
    }
}
