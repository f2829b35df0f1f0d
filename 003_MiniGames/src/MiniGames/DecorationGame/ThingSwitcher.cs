using UnityEngine;

namespace MiniGames.DecorationGame
{
    /// <summary>
    /// A decoration spot in the home: shows the child object of the variant chosen for
    /// thingSwitcherName and hides the others. The choice is kept in the Yarn variable
    /// "$" + thingSwitcherName, so it is saved with the story progress and dialogue can read it;
    /// until a choice is made the variable reads 0, the first child.
    /// </summary>
    public class ThingSwitcher : MonoBehaviour
    {
        public string thingSwitcherName;

        void OnEnable()
        {
            if (!DialogueElk.instance) return;

            float index = DialogueElk.instance.dialogueRunner.variableStorage.GetValue("$" + thingSwitcherName).AsNumber;
            ShowThing(Mathf.RoundToInt(index));
        }

        /// <summary>
        /// Stores the choice and shows it at once on the enabled switchers of that name.
        /// </summary>
        public static void SetThingIndex(string thingSwitcherName, int index)
        {
            DialogueElk.instance.dialogueRunner.variableStorage.SetValue("$" + thingSwitcherName, new Yarn.Value((float) index));

            foreach (ThingSwitcher thingSwitcher in FindObjectsOfType<ThingSwitcher>())
            {
                if (thingSwitcher.thingSwitcherName == thingSwitcherName)
                    thingSwitcher.ShowThing(index);
            }
        }

        void ShowThing(int index)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(i == index);
            }
        }
    }
}
