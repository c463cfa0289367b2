/*
 * Draws an integer with one sprite per decimal digit plus thousands-separator sprites, all found
 * as children of this object. Awake optionally rescales, then collects and hides the sprites.
 * SetNumber fills digits from the ones place upward, so imgNumber[0] is always the ones digit. It
 * also shows the commas the digit count needs and hides the rest. Finally it sets each visible
 * sprite's local x for left, right or centre alignment. Layout is done in whole units from each
 * sprite's width after MakePixelPerfect, plus the border gap.
 */
using UnityEngine;

public class UINumber : MonoBehaviour
{
    public enum Alignment
    {
        Left,
        Center,
        Right
    }

    public enum Kind
    {
        IN_NUMY,
        IN_NUM,
        STAGE_NUM
    }

    /// <summary>
    /// Chooses which layout branch SetNumber runs: Left grows rightwards from x = 0, Right grows
    /// leftwards from x = 0, and Center spreads both ways around x = 0.
    /// </summary>
    public UINumber.Alignment alignment;
    /// <summary>
    /// Used as an index into _imgNameFormats, so the enum order must stay in step with that array's
    /// order.
    /// </summary>
    public UINumber.Kind kind;
    /// <summary>
    /// Uniform x and y scale applied in Awake; 0 leaves the existing scale untouched.
    /// </summary>
    public float scale;
    /// <summary>
    /// Number of digit sprites looked up under this object, and so the most digits SetNumber can
    /// show. It also fixes how many comma sprites are looked up.
    /// </summary>
    public int digits = 3;
    /// <summary>
    /// Gap added between neighbouring sprites during layout.
    /// </summary>
    public int border;
    /// <summary>
    /// Commas that fit in digits places, computed as (digits - 1) / 3: 3 digits give 0, 4 to 6 give
    /// 1, and 7 give 2.
    /// </summary>
    private int _commaCount;
    public UISprite[] imgNumber;
    public UISprite[] imgCommas;
    /// <summary>
    /// Sprite name patterns, one per Kind, with the digit value filling {0}; Kind.IN_NUM with digit
    /// 5 gives Inp_NumP05.
    /// </summary>
    private string[] _imgNameFormats = new string[]
    {
        "Inp_NumY0{0}",
        "Inp_NumP0{0}",
        "Text_stageNum{0}"
    };

    private void Awake()
    {
        if (this.scale != 0f)
        {
            base.transform.localScale = new Vector3(this.scale, this.scale, 1f);
        }
        // Both sprite arrays must be filled here before any SetNumber or SetZeroNumber call, since
        // both methods index them directly.
        this.SetSprites();
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    private void SetSprites()
    {
        // Child lookup by name: digits = 3 expects number_00, number_01 and number_02. Every
        // sprite starts hidden until a value is set.
        this.imgNumber = new UISprite[this.digits];
        for (int i = 0; i < this.digits; i++)
        {
            this.imgNumber[i] = base.transform.FindChild(string.Format("number_0{0}", i)).GetComponent<UISprite>();
            this.imgNumber[i].enabled = false;
        }
        this._commaCount = (this.digits - 1) / 3;
        if (this._commaCount > 0)
        {
            // Only allocated when at least one comma fits, that is for digits of 4 or more;
            // children are named comma_00, comma_01 and so on.
            this.imgCommas = new UISprite[this._commaCount];
            for (int j = 0; j < this._commaCount; j++)
            {
                this.imgCommas[j] = base.transform.FindChild(string.Format("comma_0{0}", j)).GetComponent<UISprite>();
                this.imgCommas[j].enabled = false;
            }
        }
    }

    /// <summary>
    /// Shows a single 0 glyph in the ones slot and hides every other digit and comma. Under Right
    /// alignment imgNumber[0] keeps its current x, which the Right branch of SetNumber always sets
    /// to 0.
    /// </summary>
    public void SetZeroNumber()
    {
        for (int i = 1; i < this.digits; i++)
        {
            this.imgNumber[i].enabled = false;
        }
        for (int j = 0; j < this._commaCount; j++)
        {
            this.imgCommas[j].enabled = false;
        }
        this.imgNumber[0].enabled = true;
        this.imgNumber[0].spriteName = string.Format(this._imgNameFormats[(int)this.kind], 0);
        this.imgNumber[0].MakePixelPerfect();
        if (this.alignment == UINumber.Alignment.Left || this.alignment == UINumber.Alignment.Center)
        {
            this.imgNumber[0].transform.localPosition = Vector3.zero;
        }
    }

    public void SetNumber(int number)
    {
        int digitCount = 0;
        int shownCommas = 0;
        // With zero the digit loop below would never run and nothing would be shown, so zero takes
        // its own path.
        if (number == 0)
        {
            this.SetZeroNumber();
            return;
        }
        // Peels digits off from the ones place up. For 1234 this fills imgNumber[0..3] with 4, 3,
        // 2 and 1, and turns on imgCommas[0] just before the fourth digit (digitCount 3). The
        // value should have no more than digits digits, since each digit takes the next imgNumber
        // slot.
        while (number != 0)
        {
            if (digitCount != 0 && digitCount % 3 == 0)
            {
                this.imgCommas[shownCommas].enabled = true;
                this.imgCommas[shownCommas].MakePixelPerfect();
                shownCommas++;
            }
            int digit = number % 10;
            number /= 10;
            this.imgNumber[digitCount].enabled = true;
            this.imgNumber[digitCount].spriteName = string.Format(this._imgNameFormats[(int)this.kind], digit);
            // Resizes the sprite to the glyph's own size, so the width used by the layout below
            // matches this digit.
            this.imgNumber[digitCount].MakePixelPerfect();
            digitCount++;
        }
        // Hides digits and commas left over from an earlier, longer number; setting 12 after 1234
        // hides digits 3 and 2 and comma 0.
        for (int i = this.digits - 1; i >= digitCount; i--)
        {
            this.imgNumber[i].enabled = false;
        }
        for (int j = this._commaCount - 1; j >= shownCommas; j--)
        {
            this.imgCommas[j].enabled = false;
        }
        // x is the running horizontal position in local units; in Left and Right, commaIndex
        // counts the commas placed so far.
        int x = 0;
        int commaIndex = 0;
        // Left walks from the highest digit down, so layout starts at x = 0. Each sprite then
        // starts after the previous one's width plus border.
        if (this.alignment == UINumber.Alignment.Left)
        {
            for (int k = digitCount - 1; k >= 0; k--)
            {
                if (k != 0 && k % 3 == 0)
                {
                    Vector3 localPosition = this.imgCommas[commaIndex].transform.localPosition;
                    localPosition.x = x;
                    this.imgCommas[commaIndex].transform.localPosition = localPosition;
                    x += this.imgCommas[commaIndex].width + this.border;
                    commaIndex++;
                }
                Vector3 localPosition2 = this.imgNumber[k].transform.localPosition;
                localPosition2.x = x;
                this.imgNumber[k].transform.localPosition = localPosition2;
                x += this.imgNumber[k].width + this.border;
            }
        }
        else if (this.alignment == UINumber.Alignment.Right)
        {
            // Right starts with the ones digit at x = 0 and moves left by width plus border. For
            // 1234 comma 0 lands between digit 2 and digit 3, which reads 1,234 from left to
            // right.
            for (int l = 0; l < digitCount; l++)
            {
                if (l != 0 && l % 3 == 0)
                {
                    Vector3 localPosition3 = this.imgCommas[commaIndex].transform.localPosition;
                    localPosition3.x = x;
                    this.imgCommas[commaIndex].transform.localPosition = localPosition3;
                    x -= this.imgCommas[commaIndex].width + this.border;
                    commaIndex++;
                }
                Vector3 localPosition4 = this.imgNumber[l].transform.localPosition;
                localPosition4.x = x;
                this.imgNumber[l].transform.localPosition = localPosition4;
                x -= this.imgNumber[l].width + this.border;
            }
        }
        else if (this.alignment == UINumber.Alignment.Center)
        {
            // Center puts the middle digit, or the middle pair, around x = 0. It then stacks
            // higher digits leftwards and lower digits rightwards. Each step moves by half of each
            // neighbour's width plus the border.
            int lowMiddle = 0;
            int highMiddle = 0;
            int leftX = 0;
            int rightX = 0;
            // SetNumber returns early on zero, so digitCount is at least 1 here.
            if (digitCount == 0)
            {
                Vector3 localPosition5 = this.imgNumber[lowMiddle].transform.localPosition;
                localPosition5.x = 0f;
                this.imgNumber[0].transform.localPosition = localPosition5;
                return;
            }
            // With an even count the middle pair sits on either side of 0. For 4 digits lowMiddle
            // is 1 and highMiddle is 2. Digit 2 goes to minus half its own width, and digit 1 to
            // plus half its own width.
            if (digitCount % 2 == 0)
            {
                lowMiddle = digitCount / 2 - 1;
                highMiddle = digitCount / 2;
                leftX = -(this.imgNumber[highMiddle].width / 2);
                rightX = this.imgNumber[lowMiddle].width / 2;
                // Happens when the split falls on a thousands boundary: 6 digits give highMiddle 3
                // and comma index 0, laying out 123,456.
                if (highMiddle % 3 == 0)
                {
                    // A comma between the two middle digits sits at 0 and pushes them apart.
                    commaIndex = highMiddle / 3 - 1;
                    Vector3 localPositionC = this.imgCommas[commaIndex].transform.localPosition;
                    localPositionC.x = 0f;
                    this.imgCommas[commaIndex].transform.localPosition = localPositionC;
                    leftX -= this.imgCommas[commaIndex].width / 2 + this.border;
                    rightX += this.imgCommas[commaIndex].width / 2 + this.border;
                }
                Vector3 localPosition6 = this.imgNumber[lowMiddle].transform.localPosition;
                localPosition6.x = rightX;
                this.imgNumber[lowMiddle].transform.localPosition = localPosition6;
                localPosition6 = this.imgNumber[highMiddle].transform.localPosition;
                localPosition6.x = leftX;
                this.imgNumber[highMiddle].transform.localPosition = localPosition6;
            }
            else
            {
                // With an odd count the single middle digit sits at 0, for example index 2 of 5
                // digits, and both sides grow from it.
                lowMiddle = digitCount / 2;
                highMiddle = lowMiddle;
                leftX = 0;
                rightX = 0;
                Vector3 localPosition7 = this.imgNumber[lowMiddle].transform.localPosition;
                localPosition7.x = leftX;
                this.imgNumber[lowMiddle].transform.localPosition = localPosition7;
            }
            // Places the digits above the middle leftwards from leftX, putting a comma between
            // digits m - 1 and m first whenever m is a multiple of 3. For 5 digits, m = 3 puts
            // comma 0 between digits 2 and 3, giving 12,345.
            for (int m = highMiddle + 1; m < digitCount; m++)
            {
                if (m != 0 && m % 3 == 0)
                {
                    commaIndex = m / 3 - 1;
                    leftX -= this.imgCommas[commaIndex].width / 2 + this.imgNumber[m - 1].width / 2 + this.border;
                    Vector3 localPosition8 = this.imgCommas[commaIndex].transform.localPosition;
                    localPosition8.x = leftX;
                    this.imgCommas[commaIndex].transform.localPosition = localPosition8;
                    leftX -= this.imgCommas[commaIndex].width / 2 + this.imgNumber[m].width / 2 + this.border;
                }
                else
                {
                    leftX -= this.imgNumber[m - 1].width / 2 + this.imgNumber[m].width / 2 + this.border;
                }
                Vector3 localPosition9 = this.imgNumber[m].transform.localPosition;
                localPosition9.x = leftX;
                this.imgNumber[m].transform.localPosition = localPosition9;
            }
            // Places lower digits rightwards from the middle the same way, with comma indices
            // taken from the group boundary.
            for (int n = lowMiddle - 1; n >= 0; n--)
            {
                // Digit n + 1 starts a new group when n + 1 is a multiple of 3. So n = 2 puts
                // comma 0 between digits 3 and 2 once the count reaches 7.
                if ((n + 1) % 3 == 0)
                {
                    commaIndex = (n + 1) / 3 - 1;
                    rightX += this.imgCommas[commaIndex].width / 2 + this.imgNumber[n + 1].width / 2 + this.border;
                    Vector3 localPosition10 = this.imgCommas[commaIndex].transform.localPosition;
                    localPosition10.x = rightX;
                    this.imgCommas[commaIndex].transform.localPosition = localPosition10;
                    rightX += this.imgCommas[commaIndex].width / 2 + this.imgNumber[n].width / 2 + this.border;
                }
                else
                {
                    rightX += this.imgNumber[n + 1].width / 2 + this.imgNumber[n].width / 2 + this.border / 2;
                }
                Vector3 localPosition11 = this.imgNumber[n].transform.localPosition;
                localPosition11.x = rightX;
                this.imgNumber[n].transform.localPosition = localPosition11;
            }
        }
    }
}
