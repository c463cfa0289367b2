/*
 * Extends ToS_BASE with an integer feedNo and a dictionary of string keys to string values.
 */
using System.Collections.Generic;






public class ToS_WRITE_TIMELINE : ToS_BASE
{
    public int feedNo;
    /// <summary>
    /// Stays null until assigned, because nothing in this class creates it.
    /// </summary>
    public Dictionary<string, string> options;
}
