/*
 * Asset grouping one character's facial expressions, with lookups by name or by type. Each lookup
 * returns the first matching entry, or null when nothing matches.
 */
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "FacialExpressionBundle", menuName = "ScriptableObjects/FacialExpressionBundle")]
public class FacialExpressionBundle : ScriptableObject
{
    public string characterName;
    public FacialExpression[] facialExpressions;
    public Sprite[] sprites;

    public FacialExpression GetExpression(string expressionName)
    {
        foreach (var fe in facialExpressions)
        {
            // Each entry is tried by enum name first, then by its emoji code, both ignoring case.
            // So "Sad", "sad" and ":(" all find the sad expression.
            if (fe.expressionType.ToString().Equals(expressionName, System.StringComparison.InvariantCultureIgnoreCase))
            {
                return fe;
            }
            if (fe.emoji.Equals(expressionName, System.StringComparison.InvariantCultureIgnoreCase))
            {
                return fe;
            }
        }

        return null;
    }

    public FacialExpression GetExpression(FacialExpressionType expressionType)
    {
        foreach (var fe in facialExpressions)
        {
            //Ensures Bundles with fewer expressions won't cause an issue
            if (fe && fe.expressionType.Equals(expressionType))
            {
                return fe;
            }
        }

        return null;
    }
}
