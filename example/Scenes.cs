using UnityEngine;

/// <summary>
/// The scenes in build order: the menus, then each stage's levels 1 to 5 and its boss level.
/// </summary>
public static class Scenes
{
	public static void RegisterAll()
	{
		Engine.RegisterScene("Scene_Splash", MenuScenes.BuildSplash);
		Engine.RegisterScene("Scene_IntroVideo", MenuScenes.BuildIntroVideo);
		Engine.RegisterScene("Scene_Start", MenuScenes.BuildStart);
		Engine.RegisterScene("Scene_MainMenu", MenuScenes.BuildMainMenu);
		Engine.RegisterScene("Scene_Collections", MenuScenes.BuildCollections);
		for (int stage = 1; stage < 7; stage++)
		{
			int s = stage;
			for (int level = 1; level < 6; level++)
			{
				int l = level;
				Engine.RegisterScene("Scene_Stage" + s + "_Level" + l, () => LevelScene.Build(s, l));
			}
			// Level 0 is the boss level
			Engine.RegisterScene("Scene_Stage" + s + "_LevelBoss", () => LevelScene.Build(s, 0));
		}
	}
}
