/*
 * Lists language codes as enum members; pt_BR separates its region with an underscore.
 */
using System;

public enum Language
{
    en,
    da,
    fr,
    de,
    es,
    pt_BR,
    ko
}
