using System.Collections.Generic;

/// <summary>
/// Lazily created singleton holding the goal tip of each stage from table "tabledata_goals": rows
/// of [id, stage number, text code], the tip being that text.
/// </summary>
public class GoalData
{
	static GoalData _instance;

	Dictionary<int, int> _goalTextCodes = new Dictionary<int, int>();

	public static GoalData instance
	{
		get
		{
			if (_instance == null)
				_instance = new GoalData();

			return _instance;
		}
	}

	public void LoadDatas(List<object> dataList)
	{
		_goalTextCodes.Clear();

		foreach (List<object> tokens in dataList)
		{
			// Stops at the first empty row, as the other tables do.
			if ((tokens == null) || (tokens.Count == 0))
				break;

			_goalTextCodes[(int)(long)tokens[1]] = (int)(long)tokens[2];
		}
	}

	public bool IsGoalText(int stageNumber)
	{
		return _goalTextCodes.ContainsKey(stageNumber);
	}

	public string GetGoalText(int stageNumber)
	{
		if (!_goalTextCodes.ContainsKey(stageNumber))
			return string.Empty;
		return TextDatas.GetText(_goalTextCodes[stageNumber]);
	}
}
