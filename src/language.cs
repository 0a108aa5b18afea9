/*
 * Eight serializable languages with fixed integer values, from english 0 to korean 7.
 */
using System;
 
[Serializable]
public enum language
{
    english = 0,
    spanish = 1,
    french = 2,
    italian = 3,
    german = 4,
    japanese = 5,
    chinese = 6,
    korean = 7
}
