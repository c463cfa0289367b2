/*
 * [Flags] bits 24 to 26: FlipX 0x1000000, FlipY 0x2000000, Rot90 0x4000000, combinable with |.
 */
using System;

[Flags]
public enum tk2dTileFlags
{
    None = 0,
    FlipY = 0x2000000,
    Rot90 = 0x4000000,
    FlipX = 0x1000000
}
