using UnityEngine;

/// <summary>
/// Per-type behaviour shared by every tile of that type, with the Tile passed in. It is looked up
/// through TileMgr.GetTileDef.
/// </summary>
public abstract class TileDef : MonoBehaviour {
	public bool isInFront;
	public string frontSpriteName;
	public bool hasNoSkin;

	/// <summary>
	/// By default a hit always counts and costs one durability. Tile turns the tile back to NORMAL
	/// once durability reaches 0.
	/// </summary>
	public virtual bool GotHit(Tile tile) {
        tile.durability -= 1;
		return true;
	}

	/// <summary>
	/// Check if the Tile allows gravity to pass through it.
	/// </summary>
	public abstract bool AllowsGravity(Tile tile);

	/// <summary>
	/// Check if the Tile, and thus its Cell, is capable to generate a Match.
	/// </summary>
	public abstract bool IsMatchable(Tile tile);

	/// <summary>
	/// Check if the Tile is switchable with another Tile.
	/// </summary>
	public abstract bool IsSwitchable(Tile tile);

	/// <summary>
	/// Check if the Tile is capable to break when there is a Match.
	/// </summary>
	public abstract bool IsDestructible(Tile tile);

	/// <summary>
	/// Check if the Tile is capable to block the destruction of another Tile due to its own presence.
	/// </summary>
	public abstract bool IsBlockGuard(Tile tile);

		/// <summary>
		/// Check if the Tile is capable to be stealable.
		/// </summary>
		public abstract bool IsStealable(Tile tile);

	/// <summary>
	/// Check if the Tile is capable to be replaced (fill).
	/// </summary>
	public abstract bool IsFillable(Tile tile);

	/// <summary>
	/// Check if the Tile has mass, and get affected by gravity.
	/// </summary>
	public abstract bool IsSolid(Tile tile);

	public virtual void OnGameStart(Tile tile) {
	}

	public virtual void OnTileCreate(Tile tile) {
	}

	public virtual void OnTileDestroy(Tile tile) {
	}

	public virtual void OnPlayerMove(Tile tile) {
	}

    public virtual bool SplashDamage(Tile tile) {
        return false;
    }
}
