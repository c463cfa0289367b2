/*
 * Holds one block's special ability as XML-serializable data: type picks the ability, bombCount
 * and getGold carry its numbers, and SetBlock records the owning Block. Block creates it in
 * AddAbility and forwards PerformPower, SplashDamage and OnBoardStabilize to it, and each of these
 * branches on type.
 */
using System.Xml.Serialization;


[System.Serializable ]
public class BlockAbility {
    [XmlAttribute]
    public BLOCK_A_TYPE type;
    protected Block owner;

    [XmlAttribute]
    public int bombCount = 1;

    [XmlAttribute]
    public int getGold = 1;

    public void SetBlock(Block owner) {
        this.owner = owner;
    }


    /// <summary>
    /// 파워
    /// </summary>
    public void PerformPower(int posX, int posY ) 
    {
        switch (type) {
            case BLOCK_A_TYPE.BOMB:
                break;

            case BLOCK_A_TYPE.ROTTEN:
                break;
            case BLOCK_A_TYPE.GOLD:
                break;
        }//switch

    }//PerformPower

    public void SplashDamage(Cell cell)
    {
        switch (type)
        {
            case BLOCK_A_TYPE.BOMB:
                break;

            case BLOCK_A_TYPE.ROTTEN:
                break;
            case BLOCK_A_TYPE.GOLD:
                break;
        }//switch
    }//SplashDamage

    public void OnBoardStabilize()
    {
        switch (type)
        {
            case BLOCK_A_TYPE.BOMB:
                break;

            case BLOCK_A_TYPE.ROTTEN:
                break;
            case BLOCK_A_TYPE.GOLD:
                break;
        }//switch
    }//OnBoardStabilize
}//BlockAbility
