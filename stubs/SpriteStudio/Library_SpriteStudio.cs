// Stand-in for the SpriteStudio player library's namespaces: the colour operations, the colour-blend overwrite
// that a root hands out (it keeps the operation and colour), and Parts.RootGetChild.
using UnityEngine;

namespace Library_SpriteStudio
{
	public enum KindColorOperation
	{
		NON = 0,
		MIX,
		ADD,
		SUB,
		MUL,
	}

	namespace Control
	{
		public class ColorBlendOverwrite
		{
			internal KindColorOperation _operation = KindColorOperation.NON;
			internal Color _color = Color.white;

			public void SetOverall(KindColorOperation operation, ref Color color)
			{
				_operation = operation;
				_color = color;
			}
		}
	}

	namespace Utility
	{
		public static class Parts
		{
			// the root on this object, else on its descendants (depth first, inactive ones too)
			public static Script_SpriteStudio_Root RootGetChild(this GameObject gameObject)
			{
				if (gameObject == null) return null;
				Script_SpriteStudio_Root root = gameObject.GetComponent<Script_SpriteStudio_Root>();
				if (root != null) return root;
				foreach (Transform child in gameObject.transform)
				{
					root = RootGetChild(child.gameObject);
					if (root != null) return root;
				}
				return null;
			}
		}
	}
}
