namespace GameMessage
{
	/// <summary>
	/// Character counts and flag values: 4 party slots; 6 types in 5 costumes each, numbered from
	/// 0; CharaData's isBelongTo and isEquipped hold 1 for yes and 0 for no.
	/// </summary>
	public static class NPC
	{
		public const int CHARA_CNT = 4;
		public const int CHARA_TYPE_CNT = 6;
		public const int COSTUME_CNT = 5;
		public const int CHARA_TYPE_ID_START = 0;
		public const int COSTUME_ID_START = 0;
		public const int BELONG_TO = 1;
		public const int UNBELONG = 0;
		public const int EQUITTED = 1;
		public const int UNEQUITTED = 0;
	}
}
