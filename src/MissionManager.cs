/*
 * Updates saved mission progress in playerData.mission and pays out condition rewards when a
 * threshold is crossed. Game-end missions are dispatched by Type to one of three rules: add the
 * stage value, keep the highest value, or keep the lowest value. Each rule compares the stored
 * count before and after, so a condition notifies and rewards only on the update that crosses it,
 * and the mission is marked done when the last listed condition is crossed.
 */
using System.Collections.Generic;
using System.Linq;

public class MissionManager {

    /// <summary>
    /// 遊戲結束後，需要處理的任務(經過Filter)
    /// </summary>
    /// <param name="affectedMission"></param>
    public void HandleMissionWhenGameEnd(List<MissionDTO> affectedMission) {
        // Types 1 to 6 add to the stored count, 11 to 14 and 18 keep the maximum, and 15 to 17
        // keep the minimum; other types change nothing.
        for (int i = 0; i < affectedMission.Count; i++)
        {
            MissionDTO data = affectedMission[i];

            switch (data.Type)
            {
                // STAGE kill n boss ? 每場戰鬥擊殺 Boss 數量
                case 1:
					AddMissionProgress(data, 1);
                    break;

                // Enemy kill skill n times ? 每場戰鬥戰寵發動次數
                case 2:
                    AddMissionProgress(data,Game.instance.stagePlayData.StageSkillCount);
                    break;

                // Fever n times ? FEVER達成次數 FeverIndicator.feverCount
                case 3:
					AddMissionProgress(data, FeverIndicator.Instance.feverCount);
                    break;
                // Enemy kill n damage ? 總累計傷害量
                case 4:
                    AddMissionProgress(data, Game.instance.stagePlayData.StageDamage);
                    break;

                // Enemy kill score n times ? 總累積分數
                case 5:
                    AddMissionProgress(data, Game.instance.stagePlayData.StageScore);
                    break;

            // Enemy 累計命力 enemy kill n total damage ?
                case 6:
                    AddMissionProgress(data, Game.instance.stagePlayData.StageBulletHitCount);
                    break;

                // Types 7 and 8 are accepted but change no progress here.
                case 7:
                    break;


                case 8:
                    break;

                // Beat spec monster n times
                case 10:
					// Parameter selects which enemy's kill count is added; missions for enemies
					// not killed this stage are left untouched.
					if (Game.instance.stagePlayData.stageEnemyCount.ContainsKey (data.Parameter)) {
						AddMissionProgress (data, Game.instance.stagePlayData.stageEnemyCount [data.Parameter]);
					}
                    break;

        // Enemy kill skill max n times ? 行李發動次數 PlayerCtrl.Instance();
                case 11:
                    AddMissionProgress(data, Game.instance.stagePlayData.StageSkillCount, true);
                    break;

        // Enemy kill score max n times ? 單場最高得分
                case 12:
					AddMissionProgress(data, Game.instance.stagePlayData.StageScore, true);
                    break;

        // Fever max n times ? FEVER達成次數 FeverIndicator.feverCount
                case 13:
					AddMissionProgress(data, FeverIndicator.Instance.feverCount, true);
                    break;

        // Hit combo n times FeverIndicator.Instance().getMaxCombo()
                case 14:
					AddMissionProgress(data, ComboIndicator.Instance.getMaxCombo(), true);
                    break;

        // Tap less than n times  Game.instance.stagePlayData.StageSwipeCount
                case 15:
					AddMissionProgressWithSmallValue(data, Game.instance.stagePlayData.StageSwipeCount);

                    break;

        // Minimum n damage  Game.instance.stagePlayData.StageHurt
                case 16:
					AddMissionProgressWithSmallValue(data, Game.instance.stagePlayData.StageHurt);
                    break;

        // Stop less than n minites  TimeIndicator.getTimeSpend();
                case 17:
					AddMissionProgressWithSmallValue(data, TimeIndicator.Instance.getTimeSpend());
                    break;

        // Hit n times Game.instance.stagePlayData.StageBulletHitCount
                case 18:
					AddMissionProgress(data, Game.instance.stagePlayData.StageBulletHitCount, true);
                    break;
            }


        }
    }


    /// <summary>
    /// 遊戲結束後，需要處理的任務
    /// </summary>
    /// <param name="affectedMission"></param>
    public void HandleMission(List<MissionDTO> affectedMission, int type, int diff)
    {
        // Adds diff to every given mission whose Type matches; it always accumulates, never keeps
        // a maximum.
        for (int i = 0; i < affectedMission.Count; i++)
        {
            MissionDTO data = affectedMission[i];

            if(data.Type == type)
                AddMissionProgress(data, diff);

        }
    }

    /// <summary>
    /// 更新任務進度(目前的做法，傳進來的,進度為絕對值)
    /// </summary>
    /// <param name="missionDto"></param>
    /// <param name="count"></param>
    /// <param name="forceSetValue"></param>
	public void AddMissionProgress(MissionDTO missionDto ,int count, bool forceSetValue = false) {
		// A missing mission entry is created at 0 so the count write below has a target.
		int previousValue = 0;
		if (Game.instance.playerData.mission.ContainsKey (missionDto.Id)) {
			previousValue = Game.instance.playerData.mission [missionDto.Id].count;
		} else {
			MissionData data = new MissionData (0, false);
			Game.instance.playerData.mission.Add (missionDto.Id, data);
		}

		int currentValue = previousValue;
		// With forceSetValue the stored count becomes the larger of stored and count; otherwise
		// count is added. Example: stored 8, count 45 gives 53 when adding, 45 when forcing.
		if (forceSetValue) {
			currentValue = currentValue > count ? currentValue : count;
		} else {
			currentValue = previousValue + count;
		}
		Game.instance.playerData.mission [missionDto.Id].count = currentValue;

		List<ConditionDTO> cond = missionDto.condition;

		for (int i = 0; i < cond.Count; i++) {	
			// Rewards a condition only when this update moves the count from below its threshold
			// to at or above it; with thresholds 10 and 50, going from 8 to 53 pays both.
			if (previousValue < cond [i].Threshold && currentValue >= cond [i].Threshold) {
				NotificationCtrl.Instance.AddMissionNotification (missionDto, i);
				ConditionDTO thisCondition = cond [i];
				for (int j = 0; j < thisCondition.reward.Count; j++) {
					Game.instance.presentManager.ApplyPresent (thisCondition.reward [j].ItemId, thisCondition.reward [j].Count);
				}
			}
		}
		// The mission is done once the last listed condition's threshold is crossed.
		if (previousValue < cond [cond.Count-1].Threshold && currentValue >= cond [cond.Count-1].Threshold) {
			Game.instance.playerData.mission [missionDto.Id].isDone = true;
		}
	}


	/// <summary>
	/// 要求最小量的任務
	/// </summary>
	public void AddMissionProgressWithSmallValue(MissionDTO missionDto, int count) {
		// int.MaxValue as the prior value lets the first recorded count always be taken and
		// counted as an improvement.
		int previousValue = int.MaxValue;
		if (Game.instance.playerData.mission.ContainsKey (missionDto.Id)) {
			previousValue = Game.instance.playerData.mission [missionDto.Id].count;
		} 
		//目前的紀錄除以當前應該紀錄兩者中較小者
		int currentValue = previousValue > count ? count : previousValue; 
		if (Game.instance.playerData.mission.ContainsKey (missionDto.Id)) {
			Game.instance.playerData.mission [missionDto.Id].count = currentValue;
		} else {
			Game.instance.playerData.mission.Add (missionDto.Id, new MissionData (currentValue, false));
		}

		List<ConditionDTO> cond = missionDto.condition;

		for (int i = 0; i < cond.Count; i++) {	
			// Mirrors the rising rule: a condition pays when the kept minimum drops from above its
			// threshold to at or below it, for example 25 to 18 against threshold 20.
			if (previousValue > cond [i].Threshold && currentValue <= cond [i].Threshold) {
				NotificationCtrl.Instance.AddMissionNotification (missionDto, i);
				ConditionDTO thisCondition = cond [i];
				for (int j = 0; j < thisCondition.reward.Count; j++) {
					Game.instance.presentManager.ApplyPresent (thisCondition.reward [j].ItemId, thisCondition.reward [j].Count);
				}

			}
		}

		if (previousValue > cond [cond.Count-1].Threshold && currentValue <= cond [cond.Count-1].Threshold) {
			Game.instance.playerData.mission [missionDto.Id].isDone = true;
		}

	}
}
