/*
 * Tags a glow object with the block color it belongs to.
 */
using UnityEngine;

public class BlockGlow : MonoBehaviour
{
    public BLOCK_COLOR blockColor;
}// BlockGlow
