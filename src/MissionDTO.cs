using System.Collections.Generic;

/// <summary>
/// A mission of the master data; Type selects the round statistic MissionManager counts.
/// </summary>
public class MissionDTO
{
	public int Id;
	public int Type;
	public string Parameter;
	public List<ConditionDTO> condition;
}
