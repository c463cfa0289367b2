/*
 * A serializable per-cell layout record whose fields are written as XML attributes; linkPosX and
 * linkPosY default to -1.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

[Serializable]
public class TileData  {
    [XmlAttribute]
    public TILE_TYPE type;
    [XmlAttribute]
    public int jellyCount;
    [XmlAttribute]
    public int goldTileLevel;
    [XmlAttribute]
    public int durability;
    [XmlAttribute]
    public int linkPosX = -1;
    [XmlAttribute]
    public int linkPosY = -1;
    [XmlAttribute]
    public string option = string.Empty;

    public TileData() {

    }

    /// <summary>
    /// Copies all seven fields into data, overwriting what it held; a null data throws
    /// NullReferenceException.
    /// </summary>
    public void CopyTo(TileData data) {
        data.type = this.type;
        data.jellyCount = this.jellyCount;
        data.goldTileLevel = this.goldTileLevel;
        data.durability = this.durability;
        data.linkPosX = this.linkPosX;
        data.linkPosY = this.linkPosY;
        data.option = this.option;
    }
}
