/*
 * Holds the six achievement unlock flags and turns them into a fixed, ordered list of typed save
 * entries, and back again. Subclasses choose where that list is stored and how sign-in works.
 * Random integers are written between the flags and skipped on load, so the two conversion methods
 * must keep the same order.
 */
using Assets.Scripts.IxradexFramework.FileSystem;
using System;
using System.Collections.Generic;
using IxradexFramework.Helpers;

public abstract class AchieveModel : IAchieveModel
{
	public bool GoggleEyed { get; set; }
	public bool Killer { get; set; }
	public bool CrossEyed { get; set; }
	public bool HaterOfBones { get; set; }
	public bool Bustler { get; set; }
	public bool PryingVandal { get; set; }

	/// <summary>
	/// The list has nine entries in this order: random int, Killer, GoggleEyed, CrossEyed, random
	/// int, HaterOfBones, PryingVandal, Bustler, random int.
	/// </summary>
	protected List<FileManagerData> ConvertToSaveData ()
	{
		List<FileManagerData> datas = new List<FileManagerData>();

		datas.Add(new FileManagerData(FileManagerTypes.Int32,   MathHelpers.GetRandomNumber(1, 3)));

		datas.Add(new FileManagerData(FileManagerTypes.Boolean, Killer));
		datas.Add(new FileManagerData(FileManagerTypes.Boolean, GoggleEyed));
		datas.Add(new FileManagerData(FileManagerTypes.Boolean, CrossEyed));
		datas.Add(new FileManagerData(FileManagerTypes.Int32,   MathHelpers.GetRandomNumber(2, 4)));
		datas.Add(new FileManagerData(FileManagerTypes.Boolean, HaterOfBones));
		datas.Add(new FileManagerData(FileManagerTypes.Boolean, PryingVandal));
		datas.Add(new FileManagerData(FileManagerTypes.Boolean, Bustler));
 
		datas.Add(new FileManagerData(FileManagerTypes.Int32,   MathHelpers.GetRandomNumber(8, 14)));

		return datas;
	}

	/// <summary>
	/// Reads by position only, so the list needs at least nine entries whose types match
	/// ConvertToSaveData. The three random ints are read into locals and dropped.
	/// </summary>
	protected void LoadFromSaveData (List<FileManagerData> datas)
	{
		int i = 0;
		int randomFiller1 = (int)datas[i++].DataValue;

		Killer = (bool)datas[i++].DataValue;
		GoggleEyed = (bool)datas[i++].DataValue;
		CrossEyed = (bool)datas[i++].DataValue;
		int randomFiller2 = (int)datas[i++].DataValue;
		HaterOfBones = (bool)datas[i++].DataValue;
		PryingVandal = (bool)datas[i++].DataValue;
		Bustler = (bool)datas[i++].DataValue;
 
		int randomFiller3 = (int)datas[i++].DataValue;
	}

	/// <summary>
	/// Every flag starts locked until a load sets it.
	/// </summary>
	protected AchieveModel()
	{
		Killer = false;
		GoggleEyed = false;
		CrossEyed = false;
		HaterOfBones = false;
		Bustler = false;
		PryingVandal = false;
	}

	public abstract void InitPlatform (AchievePlatformAuth authData, Action<AchievePlatformAuthResponse> callback);
	public abstract void Save (DrakeAchieveLogic.AchieveType achieveType);
	public abstract void Load (Action<bool> callback);
}

public class AchievePlatformAuth 
{
	public string UserName;
	public string UserPass;
}

public class AchievePlatformAuthResponse 
{
	public string UserName;
	public bool IsSuccess;
	public string StatusMessage;
}
