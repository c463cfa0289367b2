/*
 * Colour-clearing special block. Triggered alone, it picks a random colour and targets every
 * filled, non-special cell of that colour. Swapped with a NORMAL block it uses the partner's
 * colour. With a CIRCLE or CROSS, it turns plain cells of the partner's colour into the partner's
 * type. With a RAINBOW, it targets every cell except the two swapped. Each pairing starts the
 * merge animation and waits 0.13 seconds before building its power group.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpecialFiveBlock : BlockDef {

	public SpecialFiveBlock()
		: base() {
	
    }

	public override void PerformPower(int posX, int posY) {
        DoPower5Match(posX, posY, 0.2f);
    }

    /// <summary>
    /// Returns true for NORMAL, CIRCLE, CROSS and RAINBOW partners, each starting its own
    /// coroutine; other types return false.
    /// </summary>
    public override bool PowerMatched(int posX1, int posY1, int posX2, int posY2, BLOCK_TYPE otherType) {
        if (otherType == BLOCK_TYPE.NORMAL) {
            StartCoroutine(DoPowerMerge5(posX1, posY1, posX2, posY2));
            return true;
        }
        if (otherType == BLOCK_TYPE.CIRCLE) {
            StartCoroutine(DoChangeBlock(posX1, posY1, posX2, posY2));
            return true;
        }
        if (otherType == BLOCK_TYPE.CROSS) {
            StartCoroutine(DoChangeBlock(posX1, posY1, posX2, posY2));
            return true;
        }
        if (otherType == BLOCK_TYPE.RAINBOW) {
            StartCoroutine(DoRemoveAllBlock(posX1, posY1, posX2, posY2));
            return true;
        }

        return false;
    }

	public void DoPower5Match(int xPos, int yPos, float delay) {
        BLOCK_COLOR color = gm.spBlockMgr.RandomColor();
        DoPower5MatchColored(xPos, yPos, color);
    }

    private IEnumerator DoPowerMerge5(int posX1, int posY1, int posX2, int posY2) {
        StartCoroutine(gm.MergeBlocks(posX1, posY1, posX2, posY2, false));

        yield return new WaitForSeconds(0.13f);

        BLOCK_COLOR color;
        // Whichever of the two cells holds the RAINBOW block has its box destroyed, and the colour
        // is read from the other cell. The area is still centred on the second position.
        if (gm.GetCell(posX2, posY2).block.blockType == BLOCK_TYPE.RAINBOW) {
            color = gm.GetCell(posX1, posY1).block.blockColor;
            gm.GetCell(posX2, posY2).DestroyBox(null, false);
        } else {
            color = gm.GetCell(posX2, posY2).block.blockColor;
            gm.GetCell(posX1, posY1).DestroyBox(null, false);
        }

        DoPower5MatchColored(posX2, posY2, color);
    }

	/// <summary>
	/// Scans the whole board and skips empty cells and special blocks, so only filled, non-special
	/// cells of the given colour are collected, with no destroyOrder set.
	/// </summary>
	public void DoPower5MatchColored(int posX, int posY, BLOCK_COLOR colorType) {
        List<Cell> linkedCells = new List<Cell>();
        for (int x = 0; x < gm.boardWidth; x++) {
            for (int y = 0; y < gm.boardHeight; y++) {
                Cell cell = gm.GetCell(x, y);
                // 플러스 특수블록은 5개 모양 효과에도 파괴되지 않음
                if (cell != null && cell.isFilled && !cell.block.IsSpecial() && cell.block.blockColor == colorType) {
                    linkedCells.Add(gm.GetCell(x, y));
                }
            }
        }
        PowerGroup pGroup = gm.mgMgr.CreatePowerGroup(POWER_TYPE.FIVE, gm.GetCell(posX, posY), null, linkedCells);
    }

    public IEnumerator DoChangeBlock(int posX1, int posY1, int posX2, int posY2) {
        StartCoroutine(gm.MergeBlocks(posX1, posY1, posX2, posY2, true));

        yield return new WaitForSeconds(0.13f);

        BLOCK_COLOR color;
        BLOCK_TYPE changeType;
        // Same RAINBOW test as DoPowerMerge5, but the partner's type is read as well as its colour
        // and becomes the new type for every collected cell.
        if (gm.GetCell(posX2, posY2).block.blockType == BLOCK_TYPE.RAINBOW) {
            gm.GetCell(posX2, posY2).DestroyBox(null, false);
            color = gm.GetCell(posX1, posY1).block.blockColor;
            changeType = gm.GetCell(posX1, posY1).block.blockType;
        } else {
            gm.GetCell(posX1, posY1).DestroyBox(null, false);
            color = gm.GetCell(posX2, posY2).block.blockColor;
            changeType = gm.GetCell(posX2, posY2).block.blockType;
        }

        DoChangeDefBlock(changeType, color);
    }

    // 조합된 타입으로 변경
    public void DoChangeDefBlock(BLOCK_TYPE newType, BLOCK_COLOR colorType) {
        List<Cell> linkedCells = new List<Cell>();
        int destroyOrder = 0;
        for (int x = 0; x < gm.boardWidth; ++x) {
            for (int y = 0; y < gm.boardHeight; ++y) {
                Cell cell = gm.GetCell(x, y);
                // 일반 블럭 뿐, 특수 블럭은 조합된 객체로 변경 돠지 않음 
                if (cell != null && cell.isFilled && !cell.block.IsSpecial() && cell.block.abilityType == BLOCK_A_TYPE.NULL && cell.block.blockColor == colorType) {
                    // Orders follow scan order, column by column: the first matching cell gets 0,
                    // the next 1, and so on.
                    cell.destroyOrder = destroyOrder++;
                    linkedCells.Add(cell);
                }
            }
        }
        // The group has no source cells; newType and checkColor are set on it after creation.
        PowerGroup pGroup = gm.mgMgr.CreatePowerGroup(POWER_TYPE.MERGE_FIVE_OTHER, null, null, linkedCells);
        pGroup.newType = newType;
        pGroup.checkColor = colorType;
    }

    public IEnumerator DoRemoveAllBlock(int posX1, int posY1, int posX2, int posY2) {

        StartCoroutine(gm.MergeBlocks(posX1, posY1, posX2, posY2, true));

        yield return new WaitForSeconds(0.13f);

        List<Cell> linkedCells = new List<Cell>();

        Cell targetCell1 = gm.GetCell(posX1, posY1);
        Cell targetCell2 = gm.GetCell(posX2, posY2);
        for (int x = 0; x < gm.boardWidth; x++) {
            for (int y = 0; y < gm.boardHeight; y++) {
                Cell cell = gm.GetCell(x, y);
                // Unlike the colour passes, this takes every existing cell, including empty and
                // special ones, except the two swapped cells.
                if (cell != null 
                    && cell != targetCell1 
                    && cell!= targetCell2
					) {
                    linkedCells.Add(cell);
                }
            }
        }
        PowerGroup pGroup = gm.mgMgr.CreatePowerGroup(POWER_TYPE.MERGE_FIVE_2X, targetCell1, targetCell2, linkedCells);
    }
}
