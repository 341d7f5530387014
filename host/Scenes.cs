using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	// The scenes the game loads by name: their root objects, the components the code expects there, the prefabs,
	// and the few Inspector values that must not be blank. Every other Inspector field gets a blank object (SceneBuilder).
	public static class Scenes
	{
		public const string Boot = "Boot";

		static readonly Dictionary<string, Action<SceneBuilder>> s_Table = new Dictionary<string, Action<SceneBuilder>>
		{
			[Boot] = s => s.Root("CheckOS", "CheckOS"),
			["SplashScene01"] = s =>
			{
				GameObject root = s.Root("UI Root", "UIRoot");
				s.Child(root, "Camera", "UnityEngine.Camera", "UICamera");
				s.Child(root, "PopupDialog", "UI_Popup");
				s.Child(root, "UILogin", "UILogin");
				s.Root("LocalizationLoader", "LocalizationLoader");
				s.Set("LocalizationLoader", "googleDriveSheetKey", "Localization");
			},
		};

		public static void Build(string name)
		{
			if (!s_Table.TryGetValue(name, out Action<SceneBuilder> scene))
				throw new ArgumentException("no scene " + name);
			SceneBuilder builder = new SceneBuilder();
			scene(builder);
			builder.Finish();
		}
	}
}
