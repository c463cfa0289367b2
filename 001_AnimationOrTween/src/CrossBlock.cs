/*
 * Cross-shaped special block. Triggered alone, it collects the cells along its own row and column
 * out to the board edges and hands them, with its own cell, to the match manager as a CROSS power
 * group. Swapped with another cross, it starts the merge animation, waits 0.13 seconds and fires a
 * band three cells wide in both axes. Swapped with a circle, it fires eight straight rays instead.
 * Each collected cell gets a destroyOrder equal to its step count from the centre, restarting at 0
 * in each direction, and a guard cell stops its lane after itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrossBlock : BlockDef {
    public CrossBlock() {
    }

    /* 격자선 모양의 블록의 에니메이션 출력 */
    public override void PerformPower(int x, int y) {
        // crossSize 0 means a band one cell wide, i.e. only this row and column.
        DoPowerCrossMatch(x, y, 0);
    }

    /// <summary>
    /// Returns true only when it takes over the pairing (CROSS or CIRCLE); both coroutines use the
    /// second position as the centre of the area.
    /// </summary>
    public override bool PowerMatched(int posX1, int posY1, int posX2, int posY2, BLOCK_TYPE otherType) {
        if (otherType == BLOCK_TYPE.CROSS) {
            StartCoroutine(DoPowerMergeAreaCross(posX1, posY1, posX2, posY2));
            return true;
        }
        if (otherType == BLOCK_TYPE.CIRCLE) {
            StartCoroutine(DoPowerMergeAreaBomb(posX1, posY1, posX2, posY2));
            return true;
        }
        return false;
    }

    /* 격자선 모양 블럭의 영역 설정 */
    private void DestroyCross(List<Cell> linkedCells, int xPos, int yPos, int crossSize)
    {
        // One flag per lane of the band, whose width is 1 + 2 * crossSize. A set flag means a
        // guard cell was already hit in that lane, so farther cells in it are skipped. The flags
        // are cleared before each of the four arms.
        bool[] guard = new bool[1 + crossSize * 2];
        for (int i = 0; i < guard.Length; ++i) {
            guard[i] = false;
        }

        int destroyOrder = 0;
        // The arm starts beside the centre, so the centre cell is never added here. For crossSize
        // 1 at (4,3), this arm visits x = 3..0 over y = 2..4 using guard[y - 2]; cells at x = 3
        // get order 0 and cells at x = 0 get order 3.
        for (int x = xPos - 1; x >= 0; x--) { // left
            for (int y = yPos - crossSize; y <= yPos + crossSize; y++) {
                if (guard[y - (yPos - crossSize)])
                    continue;

                Cell cell = gm.GetCell(x, y);
                if (cell != null) { 
                    cell.destroyOrder = destroyOrder;
                    linkedCells.Add(cell);
                    // The guard cell itself is still included; only cells behind it in the same
                    // lane are shielded.
                    if (cell.IsGuard()) {
                        guard[y - (yPos - crossSize)] = true;
                    }
                }
            }
            // The order advances every step, even when all lanes are blocked or null, so it always
            // equals the distance minus one.
            destroyOrder++;
        }
		
        for (int i = 0; i < guard.Length; ++i) {
            guard[i] = false;
        }
        destroyOrder = 0;
        for (int x = xPos + 1; x < gm.boardWidth; x++) { // right
            for (int y = yPos - crossSize; y <= yPos + crossSize; y++) {
                if (guard[y - (yPos - crossSize)])
                    continue;

                Cell cell = gm.GetCell(x, y);
                if (cell != null) {
                    cell.destroyOrder = destroyOrder;
                    linkedCells.Add(cell);
                    if (cell.IsGuard()) {
                        guard[y - (yPos - crossSize)] = true;
                    }
                }
            }
            destroyOrder++;
        }

        for (int i = 0; i < guard.Length; ++i) {
            guard[i] = false;
        }
        destroyOrder = 0;
        for (int y = yPos - 1; y >= 0; y--) { // up
            for (int x = xPos - crossSize; x <= xPos + crossSize; x++) {
                if (guard[x - (xPos - crossSize)])
                    continue;

                Cell cell = gm.GetCell(x, y);
                if (cell != null) {
                    cell.destroyOrder = destroyOrder;
                    linkedCells.Add(cell);
                    if (cell.IsGuard()) {
                        guard[x - (xPos - crossSize)] = true;
                    }
                }
            }
            destroyOrder++;
        }

        for (int i = 0; i < guard.Length; ++i) {
            guard[i] = false;
        }
        destroyOrder = 0;
        for (int y = yPos + 1; y < gm.boardHeight; y++) { // down
            for (int x = xPos - crossSize; x <= xPos + crossSize; x++) {
                if (guard[x - (xPos - crossSize)])
                    continue;

                Cell cell = gm.GetCell(x, y);
                if (cell != null) {
                    cell.destroyOrder = destroyOrder;
                    linkedCells.Add(cell);
                    if (cell.IsGuard()) {
                        guard[x - (xPos - crossSize)] = true;
                    }
                }
            }
            destroyOrder++;
        }
    }

    /* 격자선 모양 블럭의 효과 및 피격 리스 생성 */
    private void DoPowerCrossMatch(int xPos, int yPos, int crossSize)
    {
        List<Cell> linkedCells = new List<Cell>();

        DestroyCross(linkedCells, xPos, yPos, crossSize);

        // The centre goes in as the source cell, with no second cell.
        PowerGroup pGroup = gm.mgMgr.CreatePowerGroup(POWER_TYPE.CROSS, gm.GetCell(xPos, yPos), null, linkedCells);
    }

    /* 격자선 2개가 합쳐진 모양 효과 및 피격 리스트 생성 */
    private IEnumerator DoPowerMergeAreaCross(int posX1, int posY1, int posX2, int posY2) {
        // MergeBlocks runs as its own coroutine and is not awaited; the fixed 0.13 s wait lets the
        // merge animation progress before the area is built.
        StartCoroutine(gm.MergeBlocks(posX1, posY1, posX2, posY2, false));

        yield return new WaitForSeconds(0.13f);

        // A band three lanes wide, centred on the second position, covers that row and column plus
        // both neighbours on each side.
        int crossSize = 1;
        List<Cell> linkedCells = new List<Cell>();
        DestroyCross(linkedCells, posX2, posY2, crossSize);
        PowerGroup pGroup = gm.mgMgr.CreatePowerGroup(POWER_TYPE.MERGE_CROSS_2X, gm.GetCell(posX1, posY1), gm.GetCell(posX2, posY2), linkedCells);
    }
    
    /* 격자선 2개와 폭파 효과 모양 조합  리스트 생성 */
    private IEnumerator DoPowerMergeAreaBomb(int posX1, int posY1, int posX2, int posY2) {
        StartCoroutine(gm.MergeBlocks(posX1, posY1, posX2, posY2, false));

        yield return new WaitForSeconds(0.13f);

        int destroyOrder = 0;
        List<Cell> linkedCells = new List<Cell>();

        // Left
        destroyOrder = 0;
        // Unlike DestroyCross, each of the eight rays is a single lane that starts at the centre
        // itself. The centre is therefore recorded with order 0 in every ray, and a guard cell
        // ends the whole ray after being added.
        for (int x = posX2; x >= 0; x--) {
            Cell cell = gm.GetCell(x, posY2);
            bool isGuard = false;
            if (cell != null) {
                cell.destroyOrder = destroyOrder;
                linkedCells.Add(cell);
                isGuard = cell.IsGuard();
            }
            destroyOrder++;
            if (isGuard)
                break;
        }

        // right
        destroyOrder = 0;
        for (int x = posX2; x < gm.boardWidth; x++) { // right
            Cell cell = gm.GetCell(x, posY2);
            bool isGuard  = false;
            if (cell != null) {
                cell.destroyOrder = destroyOrder;
                linkedCells.Add(cell);
                isGuard = cell.IsGuard();
            }
            destroyOrder++;
            if (isGuard)
                break;
        }

        // up
        destroyOrder = 0;
        for (int y = posY2; y >= 0; y--) { // up
            Cell cell = gm.GetCell(posX2, y);
            bool isGuard = false;
            if (cell != null) {
                cell.destroyOrder = destroyOrder;
                linkedCells.Add(cell);
                isGuard = cell.IsGuard();
            }
            destroyOrder++;
            if (isGuard)
                break;
        }

        // down
        destroyOrder = 0;
        for (int y = posY2; y < gm.boardHeight; y++) { // down
            Cell cell = gm.GetCell(posX2, y);
            bool isGuard = false;
            if (cell != null) {
                cell.destroyOrder = destroyOrder;
                linkedCells.Add(cell);
                isGuard = cell.IsGuard();
            }
            destroyOrder++;
            if (isGuard)
                break;
        }

        // LEFT-DOWN
        destroyOrder = 0;
        int distX = posX2;
        int distY = gm.boardHeight - 1 - posY2;
        // A diagonal runs until the nearer of the two edges it heads towards. On a 9x9 board at
        // (2,5), LEFT-DOWN has distX 2 and distY 3, so i = 0..2 covers (2,5), (1,6) and (0,7).
        int maxCount = Mathf.Min(distX, distY);
        for (int i = 0; i <= maxCount; i++) {
            Cell cell = gm.GetCell(posX2 - i, posY2 + i);
            bool isGuard = false; 
            if (cell != null) {
                cell.destroyOrder = destroyOrder;
                linkedCells.Add(cell);
                isGuard = cell.IsGuard();
            }
            destroyOrder++;
            if (isGuard)
                break;
        }

        // RIGHT-DOWN
        destroyOrder = 0;
        distX = gm.boardWidth - 1 - posX2;
        distY = gm.boardHeight - 1 - posY2;
        maxCount = Mathf.Min(distX, distY);
        for (int i = 0; i <= maxCount; i++) {
            Cell cell = gm.GetCell(posX2 + i, posY2 + i);
            bool isGuard = false;
            if (cell != null) {
                cell.destroyOrder = destroyOrder;
                linkedCells.Add(cell);
                isGuard = cell.IsGuard();
            }
            destroyOrder++;
            if (isGuard)
                break;
        }

        // LEFT-UP
        destroyOrder = 0;
        distX = posX2;
        distY = posY2;
        maxCount = Mathf.Min(distX, distY);
        for (int i = 0; i <= maxCount; i++) {
            Cell cell = gm.GetCell(posX2 - i, posY2 - i);
            bool isGuard = false;
            if (cell != null) {
                cell.destroyOrder = destroyOrder;
                linkedCells.Add(cell);
                isGuard = cell.IsGuard();
            }
            destroyOrder++;
            if (isGuard)
                break;
        }

        // RIGHT-UP
        destroyOrder = 0;
        distX = gm.boardWidth - 1 - posX2;
        distY = posY2;
        maxCount = Mathf.Min(distX, distY);
        for (int i = 0; i <= maxCount; i++) {
            Cell cell = gm.GetCell(posX2 + i, posY2 - i);
            bool isGuard = false;
            if (cell != null) {
                cell.destroyOrder = destroyOrder;
                linkedCells.Add(cell);
                isGuard = cell.IsGuard();
            }
            destroyOrder++;
            if (isGuard)
                break;
        }

        // Both swapped cells go in as the group's source cells.
        PowerGroup pGroup = gm.mgMgr.CreatePowerGroup(POWER_TYPE.MERGE_RING_CROSS, gm.GetCell(posX1, posY1), gm.GetCell(posX2, posY2), linkedCells);
    }
}
