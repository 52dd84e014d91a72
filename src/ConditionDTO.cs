using System.Collections.Generic;

/// <summary>
/// One reward tier of a mission; the last tier is the mission's goal.
/// </summary>
public class ConditionDTO
{
	public int Threshold;
	public List<RewardDTO> reward;
}
