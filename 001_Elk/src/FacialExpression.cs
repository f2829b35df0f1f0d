/*
 * Asset describing one facial expression: its type, the closed and open forward mouth sprites, and
 * the eye type that Face passes to Eyes. The static table gives each type a short text code. Face
 * and FacialExpressionBundle accept that code as well as the type name, so Face.Start can ask for
 * ":)".
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "FacialExpression", menuName = "ScriptableObjects/FacialExpression")]
public class FacialExpression : ScriptableObject
{
    /// <summary>
    /// Each code is matched against the requested name by
    /// FacialExpressionBundle.GetExpression(string), ignoring case.
    /// </summary>
    public static readonly Dictionary<FacialExpressionType, string> ExpressionToEmojiKey = new()
    {
        { FacialExpressionType.normal, ":)" },
        { FacialExpressionType.sad, ":(" },
        { FacialExpressionType.angry , ">:(" },
        { FacialExpressionType.shocked, ":O" },
        { FacialExpressionType.blank, "||" },
        { FacialExpressionType.drunk, "%)" },
        { FacialExpressionType.embarrassed , ":$" },
        { FacialExpressionType.disappointed, ":/" },
        { FacialExpressionType.veryHappy, ":D" },
        { FacialExpressionType.notImpressed, ":|" },
        { FacialExpressionType.confused, "&)" },
        { FacialExpressionType.singDown, "s1" },
        { FacialExpressionType.singRight, "s2" },
        { FacialExpressionType.singLeft, "s3" },
        { FacialExpressionType.singUp, "s4" },
        { FacialExpressionType.sleeping, ":z" },
        { FacialExpressionType.drunkUneasy, "%/"}
    };

    public FacialExpressionType expressionType;
    [PreviewField] public Sprite forwardClosed;
    [PreviewField] public Sprite forwardOpen;
    public EyeType eyeType;

    public string emoji
    {
        get
        {
            // Types missing from the table report ":)", the same code as normal.
            if (ExpressionToEmojiKey.ContainsKey(expressionType))
            {
                return ExpressionToEmojiKey[expressionType];
            }
            else
            {
                return ":)";
            }
        }
    }
}
