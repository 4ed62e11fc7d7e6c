/*
 * Decides when each achievement unlocks, using game events and the shared DrakeLife.UserState.
 * Every unlock saves the model first and then notifies the current reaction callback. Each check
 * runs only while its flag is still unset, so an achievement fires at most once per loaded model.
 */
using System;
using Assets.Scripts.IxradexFramework;
using UnityEngine;

public class DrakeAchieveLogic
{
	public enum AchieveType
	{
		Killer = 11,
		GoggleEyed = 12,
		CrossEyed = 13,
		Bustler = 22,
		HaterOfBones = 21,
		PryingVandal = 101,
	}

	/// <summary>
	/// Always a local model; InitByPlatform replaces it with a fresh one and loads it again.
	/// </summary>
	private AchieveModel _model = new AchieveModelLocal();
	Action<AchieveType> _onAchieve;

	public DrakeAchieveLogic()
	{
		ResetCallback();
	}

	public void InitByPlatform(AchievePlatformAuth authData, Action<AchievePlatformAuthResponse> callback)
	{
		_model = new AchieveModelLocal();
		// A failed load turns a successful sign-in into a failure with the message "error load"; a
		// failed sign-in is passed on unchanged.
		_model.InitPlatform(authData, (AchievePlatformAuthResponse authResponse) =>
		{
			if (authResponse.IsSuccess)
			{
				_model.Load((bool isSucc) =>
				{
					if (!isSucc)
					{
						authResponse.IsSuccess = false;
						authResponse.StatusMessage = "error load";
					}
					callback(authResponse);
				});
			}
			else
			{
				callback(authResponse);
			}
		});
	}

	public void ApiFoundSecret(int secretCountOnLevel, int secretsCollected)
	{
		// The first secret found unlocks GoggleEyed. PryingVandal also needs level 0 with every
		// secret on it collected, such as 3 of 3.
		if (!_model.GoggleEyed)
		{
			_model.GoggleEyed = true;
			OnAchieveDo(_model, AchieveType.GoggleEyed);
		}
		if (!_model.PryingVandal)
		{
			if (DrakeLife.UserState.CurrentLevelIndex == 0)
			{
				if (secretsCollected >= secretCountOnLevel)
				{
					_model.PryingVandal = true;
					OnAchieveDo(_model, AchieveType.PryingVandal);
					return;
				}
			}
		}
	}

	public void ApiHeroAccuracyBad()
	{
		if (!_model.CrossEyed)
		{
			if (DrakeLife.UserState.AccuracyBad >= 100)
			{
				_model.CrossEyed = true;
				OnAchieveDo(_model, AchieveType.CrossEyed);
				return;
			}
		}
	}

	public void ApiHeroKillEmeny(EnemyTypes enemyType)
	{
		// One kill can unlock both achievements, and each unlock saves separately.
		if (!_model.HaterOfBones)
		{
			if (enemyType == EnemyTypes.Boss1)
			{
				_model.HaterOfBones = true;
				OnAchieveDo(_model, AchieveType.HaterOfBones);
			}
		}
		if (!_model.Killer)
		{
			if (DrakeLife.UserState.EnemyTotalDied >= 100)
			{
				_model.Killer = true;
				OnAchieveDo(_model, AchieveType.Killer);
				return;
			}
		}
	}

	public void ApiLevelSuccess(
		int currentLevelIndex,
		float playingTime)
	{
		if (!_model.Bustler)
		{
			if (currentLevelIndex == 0)
			{
				// Level 0 must be finished with a playingTime of at most 300.
				if (playingTime <= 300f)
				{
					_model.Bustler = true;
					OnAchieveDo(_model, AchieveType.Bustler);
					return;
				}
			}
		}
	}

	public void SetCallback(Action<AchieveType> onAchieve)
	{
		_onAchieve = onAchieve;
	}

	private void OnAchieveDo(AchieveModel model, AchieveType achieveType)
	{
		model.Save(achieveType);
		_onAchieve(achieveType);
	}

	/// <summary>
	/// Installs a logging reaction, so _onAchieve is set after construction and after every screen
	/// change.
	/// </summary>
	public void ResetCallback()
	{
		_onAchieve = OnAchieveEmptyRef;
	}

	private void OnAchieveEmptyRef(AchieveType achieveType)
	{
		Debug.Log("Controller has not a reaction by the achieve: " + achieveType);
	}

	public static DrakeAchieveLogic DefaultAchieve()
	{
		return new DrakeAchieveLogic();
	}
	
	public void Load(Action<bool> onCallback)
	{
		_model.Load(onCallback);
	}
}
