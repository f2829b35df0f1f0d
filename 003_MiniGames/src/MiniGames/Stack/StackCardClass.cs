/*
 * Holds one card's data: its numeric value and a flag marking whether it skips.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGames.Stack
{
    public class StackCardClass
    {
        public int value;
        public bool skips;

        public StackCardClass(int value, bool skips)
        {
            this.value = value;
            this.skips = skips;
        }
    }
}
