/*
 * Ring special block. Triggered alone, it targets the eight cells around its position as a CIRCLE
 * power group. Swapped with another circle, it starts the merge animation, waits 0.13 seconds and
 * then sweeps a band three cells wide along the swap axis across the whole board as a
 * MERGE_CIRCLE_2X group, with guard cells shielding the rest of their lane.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RingBlock : BlockDef {
    public RingBlock() {
    }

    public override void PerformPower(int x, int y) {
        DoPowerRing(x, y);
    }

    /// <summary>
    /// Only a CIRCLE partner is handled here; every other type returns false.
    /// </summary>
    public override bool PowerMatched(int posX1, int posY1, int posX2, int posY2, BLOCK_TYPE otherType) {
        if (otherType == BLOCK_TYPE.CIRCLE) {
            StartCoroutine(DoMergeRing(posX1, posY1, posX2, posY2));
            return true;
        }
        return false;
    }

    // 생산한 오브젝트 주변의 충격 범위 판정
    private void DoPowerRing(int xPos, int yPos) {
        List<Cell> linkedCells = new List<Cell>();
        // The centre itself is left out, and no destroyOrder is set, unlike the merge sweep.
        linkedCells.Add(gm.GetCell(xPos, yPos + 1));
        linkedCells.Add(gm.GetCell(xPos + 1, yPos + 1));
        linkedCells.Add(gm.GetCell(xPos + 1, yPos));
        linkedCells.Add(gm.GetCell(xPos + 1, yPos - 1));
        linkedCells.Add(gm.GetCell(xPos, yPos - 1));
        linkedCells.Add(gm.GetCell(xPos - 1, yPos - 1));
        linkedCells.Add(gm.GetCell(xPos - 1, yPos));
        linkedCells.Add(gm.GetCell(xPos - 1, yPos + 1));

        PowerGroup pGroup = gm.mgMgr.CreatePowerGroup(POWER_TYPE.CIRCLE, gm.GetCell(xPos, yPos), null, linkedCells);
    }

    // 생산한 오브젝트 주변의 영향 머지 판정
    private IEnumerator DoMergeRing(int posX1, int posY1, int posX2, int posY2) {
        StartCoroutine(gm.MergeBlocks(posX1, posY1, posX2, posY2, false));

        yield return new WaitForSeconds(0.13f);

        int destroyOrder = 0;
        List<Cell> linkedCells = new List<Cell>();

        // One flag per lane of the three-wide band; a new array starts all false, and the flags
        // are cleared again before the second arm.
        bool[] guard = new bool[3];
        // The axis follows the swap: differing x means rows posY1 - 1..posY1 + 1 are swept,
        // otherwise differing y sweeps columns. The band is centred on the first position, and if
        // both positions are equal no cell is collected.
        if (posX1 != posX2) { // 가로
            // LEFT
            destroyOrder = 0;
            // This arm starts at posX1 itself, so that column gets order 0 here, and the right arm
            // starts at posX1 + 1, also with order 0. For posX1 = 3 on an 8-wide board, the left
            // arm covers x = 3..0 and the right arm x = 4..7.
            for (int x = posX1; x >= 0; x--) {
                for (int y = posY1 - 1; y <= posY1 + 1; y++) {
                    if (guard[y - (posY1 - 1)])
                        continue;

                    Cell cell = gm.GetCell(x, y);
                    if (cell != null) {
                        cell.destroyOrder = destroyOrder;
                        linkedCells.Add(cell);
                        // The guard cell is included and only shields its own lane from farther
                        // cells.
                        if (cell.IsGuard()) {
                            guard[y - (posY1 - 1)] = true;
                        }
                    }
                }
                destroyOrder++;
            }

            // RIGTH
            destroyOrder = 0;
            for (int i = 0; i < guard.Length; ++i) {
                guard[i] = false;
            }
            for (int x = posX1 + 1; x < gm.boardWidth; x++) {
                for (int y = posY1 - 1; y <= posY1 + 1; y++) {
                    if (guard[y - (posY1 - 1)])
                        continue;

                    Cell cell = gm.GetCell(x, y);
                    if (cell != null) {
                        cell.destroyOrder = destroyOrder;
                        linkedCells.Add(cell);
                        if (cell.IsGuard()) {
                            guard[y - (posY1 - 1)] = true;
                        }
                    }
                }
                destroyOrder++;
            }
        } else if (posY1 != posY2) { // 세로
            // UP
            destroyOrder = 0;
            for (int i = 0; i < guard.Length; ++i) {
                guard[i] = false;
            }
            for (int y = posY1; y >= 0; y--) {
                for (int x = posX1 - 1; x <= posX1 + 1; x++) {
                    if (guard[x - (posX1 - 1)])
                        continue;

                    Cell cell = gm.GetCell(x, y);
                    if (cell != null) {
                        cell.destroyOrder = destroyOrder;
                        linkedCells.Add(cell);
                        if (cell.IsGuard()) {
                            guard[x - (posX1 - 1)] = true;
                        }
                    }
                }
                destroyOrder++;
            }

            // DOWN
            destroyOrder = 0;
            for (int i = 0; i < guard.Length; ++i) {
                guard[i] = false;
            }
            for (int y = posY1 + 1; y < gm.boardHeight; y++) {
                for (int x = posX1 - 1; x <= posX1 + 1; x++) {
                    if (guard[x - (posX1 - 1)])
                        continue;

                    Cell cell = gm.GetCell(x, y);
                    if (cell != null) {
                        cell.destroyOrder = destroyOrder;
                        linkedCells.Add(cell);
                        if (cell.IsGuard()) {
                            guard[x - (posX1 - 1)] = true;
                        }
                    }
                }
                destroyOrder++;
            }
        }

        // Both swapped cells go into the group, the first being the centre of the band.
        PowerGroup pGroup = gm.mgMgr.CreatePowerGroup(POWER_TYPE.MERGE_CIRCLE_2X, gm.GetCell(posX1, posY1), gm.GetCell(posX2, posY2), linkedCells);
    }

    private IEnumerator DoPowerMergeAreaCross() {
        yield return new WaitForSeconds(0.1f);
    }
}
