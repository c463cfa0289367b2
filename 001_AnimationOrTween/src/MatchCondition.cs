using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pairs one target block with the blocks linked to it, and Clear empties both so the same instance
/// can be reused.
/// </summary>
public class SuggestBlockData
{
    public Block targetBlock;
    public List<Block> linkBlocks = new List<Block>();

    public SuggestBlockData()
    {
    }
    public void Clear()
    {
        this.targetBlock = null;
        this.linkBlocks.Clear();
    }
    /// <summary>
    /// Checks the target first and then linkBlocks in list order, returning on the first block
    /// whose abilityType is exactly ROTTEN; targetBlock must be set before the call because it is
    /// read without a null check.
    /// </summary>
    public bool HasRotBlock()
    {
        if (this.targetBlock.abilityType == BLOCK_A_TYPE.ROTTEN)
        {
            return true;
        }
        for (int i = 0; i < linkBlocks.Count; i++)
        {
            if (this.linkBlocks[i].abilityType == BLOCK_A_TYPE.ROTTEN)
            {
                return true;
            }
        }
        return false;
    }
}

public class MatchCondition : MonoBehaviour
{
    public MatchCondition()
    {

    }
    /// <summary>
    /// Order does not matter: every true pair is also true when swapped. NORMAL with RAINBOW
    /// counts, and so does any pair taken from CIRCLE, CROSS and RAINBOW. NORMAL with NORMAL,
    /// NORMAL with CIRCLE or CROSS, and any unlisted type give false; for example (CIRCLE, NORMAL)
    /// returns false.
    /// </summary>
    public static bool IsPowerMatched(BLOCK_TYPE type1, BLOCK_TYPE type2)
    {
        if (type1 == BLOCK_TYPE.NORMAL && type2 == BLOCK_TYPE.RAINBOW)
        {
            return true;
        }
        if (type1 == BLOCK_TYPE.CIRCLE && type2 == BLOCK_TYPE.CIRCLE)
        {
            return true;
        }
        if (type1 == BLOCK_TYPE.CIRCLE && type2 == BLOCK_TYPE.CROSS)
        {
            return true;
        }
        if (type1 == BLOCK_TYPE.CIRCLE && type2 == BLOCK_TYPE.RAINBOW)
        {
            return true;
        }
        if (type1 == BLOCK_TYPE.CROSS && type2 == BLOCK_TYPE.CIRCLE)
        {
            return true;
        }
        if (type1 == BLOCK_TYPE.CROSS && type2 == BLOCK_TYPE.CROSS)
        {
            return true;
        }
        if (type1 == BLOCK_TYPE.CROSS && type2 == BLOCK_TYPE.RAINBOW)
        {
            return true;
        }
        if (type1 == BLOCK_TYPE.RAINBOW && type2 == BLOCK_TYPE.NORMAL)
        {
            return true;
        }
        if (type1 == BLOCK_TYPE.RAINBOW && type2 == BLOCK_TYPE.CIRCLE)
        {
            return true;
        }
        if (type1 == BLOCK_TYPE.RAINBOW && type2 == BLOCK_TYPE.CROSS)
        {
            return true;
        }
        if (type1 == BLOCK_TYPE.RAINBOW && type2 == BLOCK_TYPE.RAINBOW)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Walks outward from the target cell, left, right, up and down, and collects the unbroken runs
    /// of matchable cells that share the target's colour. It then always passes both lists to
    /// gameMgr.ValidateMatch, though either list may be empty. The target cell itself is never put
    /// in either list.
    /// </summary>
    public static void CheckPattern(MATCH_TYPE matchType, int xPos, int yPos)
    {
        GameMgr gameMgr = GameMgr.instance;
        Cell targetCell = gameMgr.GetCell(xPos, yPos);
        int i;
        // A missing, empty, special or unmatchable target returns early, so ValidateMatch is not
        // called for that position.
        if (targetCell == null)
        {
            return;
        }
        if (!targetCell.isFilled)
        {
            return;
        }
        if (targetCell.block.IsSpecial())
        {
            return;
        }
        if (!targetCell.CanBeMatchedInPlay())
        {
            return;
        }
        List<Cell> linkedBlocksX = new List<Cell>();
        List<Cell> linkedBlocksY = new List<Cell>();
        int linkedCountX = 0;
        int linkedCountY = 0;
        // Every neighbour is compared against this single colour, so a run stops at the first cell
        // of another colour.
        BLOCK_COLOR color = targetCell.block.blockColor;

        // Leftward scan; the break makes the run contiguous, so a gap or a different colour ends
        // it even if matching cells lie beyond.
        for (i = xPos - 1; i >= 0; i--)
        {
            Cell linkedCell = gameMgr.GetCell(i, yPos);
            if (linkedCell != null
                    && linkedCell.CanBeMatchedInPlay()
                    && linkedCell.block.blockColor == color)
            {
                linkedBlocksX.Add(linkedCell);
                linkedCountX++;
            }
            else
            {
                break;
            }
        }
        // Rightward scan up to boardWidth - 1, adding to the same horizontal list as the leftward
        // scan.
        for (i = xPos + 1; i < gameMgr.boardWidth; i++)
        {
            Cell linkedCell = gameMgr.GetCell(i, yPos);
            if (linkedCell != null
                    && linkedCell.CanBeMatchedInPlay()
                    && linkedCell.block.blockColor == color)
            {
                linkedBlocksX.Add(linkedCell);
                linkedCountX++;
            }
            else
            {
                break;
            }
        }
        // Fewer than two same-colour neighbours on the row means no line of three through the
        // target, so the row is dropped. For example, a target at x=3 with matches at x=2 and x=4
        // gives a count of 2 and is kept.
        if (linkedCountX < 2)
        {
            linkedBlocksX.Clear();
        }

        // The vertical pass mirrors the horizontal one, from yPos - 1 down to 0 and from yPos + 1
        // up to boardHeight - 1.
        for (i = yPos - 1; i >= 0; i--)
        {
            Cell linkedCell = gameMgr.GetCell(xPos, i);
            if (linkedCell != null
                    && linkedCell.CanBeMatchedInPlay()
                    && linkedCell.block.blockColor == color)
            {
                linkedBlocksY.Add(linkedCell);
                linkedCountY++;
            }
            else
            {
                break;
            }
        }
        for (i = yPos + 1; i < gameMgr.boardHeight; i++)
        {
            Cell linkedCell = gameMgr.GetCell(xPos, i);
            if (linkedCell != null
                    && linkedCell.CanBeMatchedInPlay()
                    && linkedCell.block.blockColor == color)
            {
                linkedBlocksY.Add(linkedCell);
                linkedCountY++;
            }
            else
            {
                break;
            }
        }
        // A column with only one matching neighbour is discarded, just as a short row is.
        if (linkedCountY < 2)
        {
            linkedBlocksY.Clear();
        }
        gameMgr.ValidateMatch(matchType, xPos, yPos, linkedBlocksX, linkedBlocksY);
    }

    /// <summary>
    /// The list counts exclude the target cell, so each threshold is one less than the line length:
    /// more than 1 means three in a line, more than 2 four, more than 3 five. T_MATCH needs both
    /// axes to hold at least two. For example, X=3 and Y=0 is true for THREE_MATCH and FOUR_MATCH
    /// but false for T_MATCH and FIVE_MATCH. Any other match type returns false.
    /// </summary>
    public static bool IsMatchCondition(MATCH_TYPE matchType
                                        , int xPos, int yPos
                                        , List<Cell> linkedBlocksX, List<Cell> linkedBlocksY)
    {
        bool bMatched = false;
        if (matchType == MATCH_TYPE.THREE_MATCH)
        {
            if ((linkedBlocksX.Count > 1) || (linkedBlocksY.Count > 1))
            {
                bMatched = true;
            }
        }
        else if (matchType == MATCH_TYPE.FOUR_MATCH)
        {
            if ((linkedBlocksX.Count > 2) || (linkedBlocksY.Count > 2))
            {
                bMatched = true;
            }
        }
        else if (matchType == MATCH_TYPE.T_MATCH)
        {
            if ((linkedBlocksX.Count > 1) && (linkedBlocksY.Count > 1))
            {
                bMatched = true;
            }
        }
        else if (matchType == MATCH_TYPE.FIVE_MATCH)
        {
            if ((linkedBlocksX.Count > 3) || (linkedBlocksY.Count > 3))
            {
                bMatched = true;
            }
        }
        return bMatched;
    }


}

/// <summary>
/// Groups the cells of one power activation: up to two target cells plus a linked list. Every
/// method here skips null cells. The timing flags and values start cleared and are not read in this
/// class.
/// </summary>
public class PowerGroup
{
    public POWER_TYPE type;
    public Cell targetCell;
    public Cell targetCell2;
    public List<Cell> linkedBlocks;

    public bool isWait;
    public bool isActive;
    public float delay;
    public float timer;

    public BLOCK_TYPE newType;
    public BLOCK_COLOR checkColor;

    public PowerGroup(POWER_TYPE specialType, Cell targetCell, Cell targetCell2, List<Cell> linkedBlocks)
    {
        this.type = specialType;
        this.targetCell = targetCell;
        this.targetCell2 = targetCell2;
        this.linkedBlocks = linkedBlocks;

        this.isActive = false;
        this.isWait = false;
        this.delay = 0;
        this.timer = 0;
    }   
    /// <summary>
    /// Marks every non-null cell as matchReady; Destroy reverses this.
    /// </summary>
    public void Ready()
    {
        if (targetCell != null)
        {
            targetCell.matchReady = true;
        }
        if (targetCell2 != null)
        {
            targetCell2.matchReady = true;
        }
        foreach (Cell cell in linkedBlocks)
        {
            if (cell != null)
            {
                cell.matchReady = true;
            }
        }
    }
    /// <summary>
    /// Stops at the first rotten block it finds, checking targetCell, then targetCell2, then
    /// linkedBlocks in order.
    /// </summary>
    public bool HasRotten()
    {
        if (targetCell != null)
        {
            if (targetCell.block.HasAbility(BLOCK_A_TYPE.ROTTEN))
            {
                return true;
            }
        }
        if (targetCell2 != null)
        {
            if (targetCell2.block.HasAbility(BLOCK_A_TYPE.ROTTEN))
            {
                return true;
            }
        }
        foreach (Cell linkCell in linkedBlocks)
        {
            if (linkCell != null)
            {
                if (linkCell.block.HasAbility(BLOCK_A_TYPE.ROTTEN))
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Calls ChangeRotten on the block of every non-null cell in the group, not only on the rotten
    /// ones.
    /// </summary>
    public void ChangeRotten()
    {
        if (targetCell != null)
        {
            targetCell.block.ChangeRotten();
        }
        if (targetCell2 != null)
        {
            targetCell2.block.ChangeRotten();
        }
        foreach (Cell linkCell in linkedBlocks)
        {
            if (linkCell != null)
            {
                linkCell.block.ChangeRotten();
            }
        }
    }
    /// <summary>
    /// linkedBlocks is the same List object that was passed to the constructor, so clearing it here
    /// also empties the caller's list.
    /// </summary>
    public void Destroy()
    {
        if (targetCell != null)
        {
            targetCell.matchReady = false;
        }
        if (targetCell2 != null)
        {
            targetCell2.matchReady = false;
        }
        foreach (Cell cell in linkedBlocks)
        {
            if (cell != null)
            {
                cell.matchReady = false;
            }
        }
        linkedBlocks.Clear();
    }
    /// <summary>
    /// Reorders linkedBlocks in place using the DestroySort comparer.
    /// </summary>
    public void Sort()
    {
        DestroySort s = new DestroySort();
        linkedBlocks.Sort(s);
    }

}


/// <summary>
/// Same role as PowerGroup for an ordinary match, split into row and column lists. Nothing here
/// checks for null, so targetCell and every list entry must be non-null.
/// </summary>
public class MatchGroup
{
    public MATCH_TYPE matchType;
    public Cell targetCell;
    public Cell rottenCell;
    public List<Cell> linkedBlocksX;
    public List<Cell> linkedBlocksY;

    public bool isWait;
    public bool isActive;
    public bool isRot;

    public float delay;
    public float timer;    

    public MatchGroup(MATCH_TYPE matchType, Cell targetCell, List<Cell> linkedBlocksX, List<Cell> linkedBlocksY)
    {
        this.matchType = matchType;
        this.targetCell = targetCell;
        this.linkedBlocksX = linkedBlocksX;
        this.linkedBlocksY = linkedBlocksY;

        this.isActive = false;
        this.isWait = false;
        this.isRot = false;

        this.delay = 0;
        this.timer = 0;
    }
    public void Ready()
    {
        targetCell.matchReady = true;
        foreach (Cell cell in linkedBlocksX)
        {
            cell.matchReady = true;
        }
        foreach (Cell cell in linkedBlocksY)
        {
            cell.matchReady = true;
        }
    }
    /// <summary>
    /// Records the first rotten cell in rottenCell, checking the target, then the X list, then the
    /// Y list. When it returns false, rottenCell keeps whatever value it had before.
    /// </summary>
    public bool HasRotten()
    {
        if (targetCell.block.HasAbility(BLOCK_A_TYPE.ROTTEN))
        {
            rottenCell = targetCell;
            return true;
        }
        foreach (Cell cell in linkedBlocksX)
        {
            if (cell.block.HasAbility(BLOCK_A_TYPE.ROTTEN))
            {
                rottenCell = cell;
                return true;
            }
        }
        foreach (Cell cell in linkedBlocksY)
        {
            if (cell.block.HasAbility(BLOCK_A_TYPE.ROTTEN))
            {
                rottenCell = cell;
                return true;
            }
        }
        return false;
    }
    public void ChangeRotten()
    {
        targetCell.block.ChangeRotten();
        foreach (Cell Cell in linkedBlocksX)
        {
            Cell.block.ChangeRotten();
        }
        foreach (Cell Cell in linkedBlocksY)
        {
            Cell.block.ChangeRotten();
        }
    }
    /// <summary>
    /// Clears matchReady on all cells and then empties both lists. These are the same objects given
    /// to the constructor, so any other holder of them sees them emptied.
    /// </summary>
    public void Destroy()
    {
        targetCell.matchReady = false;
        foreach (Cell cell in linkedBlocksX)
        {
            cell.matchReady = false;
        }
        foreach (Cell cell in linkedBlocksY)
        {
            cell.matchReady = false;
        }

        linkedBlocksX.Clear();
        linkedBlocksY.Clear();
    }
}
