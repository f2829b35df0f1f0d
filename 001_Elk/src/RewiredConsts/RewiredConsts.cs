/*
 * Rewired integer ids for actions, the category, controller layouts and players as named
 * constants, each attribute carrying the editor-facing name. The other files here fetch actions by
 * name strings such as Start, B and BUI instead of these ids.
 */
using Rewired.Dev;

namespace RewiredConsts
{
	public static class Action
	{
		/// <summary>
		/// Ids do not follow field order; the UI variants use 18 to 21 and 12 is not assigned here.
		/// </summary>
		[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Move Horizontal")]
		public const int HorizontalL = 0;
		[ActionIdFieldInfo(categoryName = "Default", friendlyName = "HorizontalLUI")]
		public const int HorizontalLUI = 18;
		[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Move Vertical")]
		public const int VerticalL = 1;
		[ActionIdFieldInfo(categoryName = "Default", friendlyName = "VerticalLUI")]
		public const int VerticalLUI = 19;
		[ActionIdFieldInfo(categoryName = "Default", friendlyName = "HorizontalR")]
		public const int HorizontalR = 2;
		[ActionIdFieldInfo(categoryName = "Default", friendlyName = "VerticalR")]
		public const int VerticalR = 3;
		[ActionIdFieldInfo(categoryName = "Default", friendlyName = "BL")]
		public const int BL = 4;
		[ActionIdFieldInfo(categoryName = "Default", friendlyName = "BR")]
		public const int BR = 5;
		/// <summary>
		/// Fire1 to Fire4 are labelled by face-button position: down, right, left, up.
		/// </summary>
		[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Action Down")]
		public const int Fire1 = 6;
		[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Action Right")]
		public const int Fire2 = 7;
		[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Action Left")]
		public const int Fire3 = 8;
		[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Action Up")]
		public const int Fire4 = 9;
		[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Trigger Left")]
		public const int TL = 10;
		[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Trigger Right")]
		public const int TR = 11;
		[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Horizontal D-pad")]
		public const int HorizontalD = 13;
		[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Vertical D-pad")]
		public const int VerticalD = 14;
		[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Start button")]
		public const int Start = 15;
		/// <summary>
		/// A is labelled Interact and B Cancel, while AUI and BUI are their UI counterparts.
		/// </summary>
		[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Interact")]
		public const int A = 16;
		[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Cancel")]
		public const int B = 17;
		/// <summary>
		/// Y is labelled Map and holds the highest id, 22.
		/// </summary>
		[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Map")]
		public const int Y = 22;
		[ActionIdFieldInfo(categoryName = "Default", friendlyName = "B for UI")]
		public const int BUI = 21;
		[ActionIdFieldInfo(categoryName = "Default", friendlyName = "A for UI")]
		public const int AUI = 20;
	}

	public static class Category
	{
		public const int Default = 0;
	}

	public static class Layout
	{
		public static class CustomController
		{
			public const int Default = 0;
		}

		/// <summary>
		/// Joystick layouts take 0, 2 and 3; no layout 1 is listed for joysticks.
		/// </summary>
		public static class Joystick
		{
			public const int Default = 0;
			public const int Switch = 2;
			public const int UI = 3;
		}

		public static class Keyboard
		{
			public const int Default = 0;
			public const int UI = 1;
		}

		public static class Mouse
		{
			public const int Default = 0;
		}
	}

	public static class Player
	{
		/// <summary>
		/// The System player gets this large id, apart from the zero-based ids of regular players.
		/// </summary>
		[PlayerIdFieldInfo(friendlyName = "System")]
		public const int System = 9999999;
		/// <summary>
		/// The player that GetPlayer(0) returns in Pause, GenericButton and Computer.
		/// </summary>
		[PlayerIdFieldInfo(friendlyName = "Player0")]
		public const int Player0 = 0;
	}
}
