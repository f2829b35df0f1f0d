/*
 * Reads player 0's left stick through Rewired and distorts it using global static settings that
 * any code can change.
 */
using UnityEngine;
using Rewired;

public class InputModifier
{
    public static float drunknessAmount = 0f;
    public static float drunknessFrequency = 0.5f;
    public static float drunknessStumbleAmount = 0f;
    public static float drunknessStumbleFrequency = 1f;
    public static float inputAmountCompensation = 0f;
    public static Vector2 GetLeftAnalogueInput()
    {
        Vector2 input = new Vector2(ReInput.players.GetPlayer(0).GetAxisRaw("HorizontalL"),
            ReInput.players.GetPlayer(0).GetAxisRaw("VerticalL"));

        // Perlin noise near 0..1 is shifted to about -1..1, so an amount of 20 turns the stick
        // input by up to roughly ±20 degrees.
        input = Quaternion.AngleAxis((Mathf.PerlinNoise(0f, Time.time * drunknessFrequency) - 0.5f) * 2f * drunknessAmount,
            Vector3.forward) * input;
        
        // With stumble and compensation both zero the factor is 1, so the magnitude is unchanged.
        input *= 1 + Mathf.PerlinNoise(Time.time * drunknessStumbleFrequency, 0) * drunknessStumbleAmount + inputAmountCompensation;
        
        return input;
    }
    
    public static bool GetAnyUiInput()
    {
        // Only negative pushes past -0.1 on the UI axes count, so pushing right or up alone never
        // returns true.
        return ReInput.players.GetPlayer(0).GetAnyButtonDown() ||
               ReInput.players.GetPlayer(0).GetAxisRaw("HorizontalLUI") < -0.1f||
               ReInput.players.GetPlayer(0).GetAxisRaw("VerticalLUI") < -0.1f;
    }
}
