/*
 * Holds the ball chosen for powerup and how many souls are queued for it, then previews or applies
 * the result. IncreasePowerupSoul and DecreasePowerupSoul move the queued count within limits set
 * by souls owned (item slot 5), coins and player level. TryProcessPowerup reports before and after
 * values as a ten-slot array and, when commit is true, moves the souls into ball exp, spends coins
 * and saves. Cost is the queued count times a per-soul price.
 */
using System;
using UnityEngine;

public class PowerupCtrl{
	
	/// <summary>
	/// -1 means no ball selected; TryProcessPowerup then returns null.
	/// </summary>
	public int powerupTargetBallId = -1;
	/// <summary>
	/// Each queued soul adds one point of exp to the ball.
	/// </summary>
	public int powerupSoulNum = 0;
	
	/// <summary>
	/// Returns null when no ball is selected, nothing is queued, the ball is not owned, souls are
	/// short or coins are short. Otherwise slots 0/1 are levels before and after, 2/3 level
	/// percentages, 4/5 coins, 6/7 souls and 8/9 attack at the old and new levels.
	/// </summary>
	public System.Object[] TryProcessPowerup(bool commit){
		
		System.Object[] ret = null;
		
		if(powerupTargetBallId == -1 || powerupSoulNum == 0)
			return null;
		
		if (Game.instance.playerData.ball.ContainsKey(powerupTargetBallId) && Game.instance.playerData.item[5] >= powerupSoulNum) {
			
			int exp = Game.instance.playerData.ball[powerupTargetBallId].exp;
			ret = new System.Object[10];
			int old_level = Game.instance.getBallLv(powerupTargetBallId, exp); 	// return current lv
			// Example: 5 souls at a price of 100 cost 500.
			int cost = powerupSoulNum * GetPowerupCost(old_level);

			
			if(Game.instance.getUserCoin() < cost)
				return null;
			
			ret[0] = old_level;
			ret[1] = Game.instance.getBallLv(powerupTargetBallId, exp + powerupSoulNum);		// condition lv
			ret[2] = Game.instance.getBallLvPercentage(powerupTargetBallId, exp);	// percentage to lvl up
			ret[3] = Game.instance.getBallLvPercentage(powerupTargetBallId, exp + powerupSoulNum);	// new percentage to next lvl
			ret[4] = Game.instance.getUserCoin();				// current coins
			ret[5] = Game.instance.getUserCoin() - cost;		// coins after powerup
			ret[6] = Game.instance.playerData.item[5];						// current num of powerup souls
			ret[7] = Game.instance.playerData.item[5] - powerupSoulNum;		// num of powerup souls after spend
			// The (int) casts unbox slots 0 and 1, which always hold ints.
			ret[8] = Game.instance.getBallAtkByLv(powerupTargetBallId, (int)ret[0]);					// current attack power
			ret[9] = Game.instance.getBallAtkByLv(powerupTargetBallId, (int)ret[1]);
			
			// Exp and soul stock change before coins are spent; local data is saved only when
			// spendCoin reports success.
			if(commit){
				Game.instance.playerData.ball[powerupTargetBallId].exp += powerupSoulNum;
				Game.instance.playerData.item[5] -= powerupSoulNum;				
				
				bool succ = Game.instance.spendCoin(cost);
				
				if(succ){
					Game.instance.saveLocalUserData();
					return ret;
				}
			}
		
		}
		
		return ret;
	}
	
	// 看看强化一级和已有的powerup钱够不够，以及不超卡炮的当前等级
	// rtn 0 = OK
	// 		 n = 原因
	//			1 = 卡炮升级到足够等级
	//			2 = 强化魂不够
	//			3 = 钱不够
	//			4 = 卡炮没有解锁
	public int IncreasePowerupSoul(int step = 1){
		
		// Checks run in the order 4, 2, 3, 1, so the first failing reason is the one returned.
		if(!Game.instance.playerData.ball.ContainsKey(powerupTargetBallId))
			return 4;
		
		int num_powerup 	= Game.instance.playerData.item[5];
		int coin 			= Game.instance.getUserCoin();
		int latestPlayerLv	= Game.instance.getUserLv(Game.instance.playerData.exp);
		int exp				= Game.instance.playerData.ball[powerupTargetBallId].exp;
		int old_level 		= Game.instance.getBallLv(powerupTargetBallId, exp); 	// return current lv
		// Price of holding one more soul: with 2 queued and a price of 100, 300 coins are needed.
		int cost 			= (powerupSoulNum + 1) * GetPowerupCost(old_level);
		// Uses the current queued count, so adding stops once the ball would already reach the
		// player's level.
		int condition_lv	= Game.instance.getBallLv(powerupTargetBallId, exp + powerupSoulNum);	// condition lv
		
		if(powerupSoulNum >= num_powerup) // 强化魂不够
			return 2;
		
		if(cost > coin) // 钱不够
			return 3;
		
		if(condition_lv >= latestPlayerLv) // 卡炮太高
			return 1;
		
		if (powerupSoulNum < num_powerup && cost <= coin && condition_lv < latestPlayerLv){
			powerupSoulNum += step;
		
			// Caps the queue at 999.
			if(powerupSoulNum > 999)
				powerupSoulNum = 999;		
		}
		

		return 0;
	}
	
	// 用掉一个强化魂
	public void DecreasePowerupSoul(){
		// Floored at 0, so presses at zero leave it at 0.
		powerupSoulNum--;
		
		if(powerupSoulNum <= 0)
			powerupSoulNum = 0;		
	}
	
	// return the coin need to lvl up
	public int GetPowerupCost(int level){		
		// The level is not used; every level costs Config.powerupCost per soul.
		return Config.powerupCost;
	}
}
