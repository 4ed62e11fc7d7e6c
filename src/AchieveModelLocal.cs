/*
 * Keeps achievements in a local file and reports sign-in as always successful, with an empty user
 * name.
 */
using System.Collections.Generic;
using System;
using Assets.Scripts.IxradexFramework.FileSystem;

public class AchieveModelLocal : AchieveModel
{
	public override void InitPlatform(AchievePlatformAuth authData, Action<AchievePlatformAuthResponse> callback)
	{
		callback(new AchievePlatformAuthResponse()
		{
			IsSuccess = true,
			UserName = string.Empty
		});
	}

	public override void Save(DrakeAchieveLogic.AchieveType achieveType)
	{
		FileManager.System.Save("sach.zld", ConvertToSaveData());
	}

	public override void Load(Action<bool> callback)
	{
		// The current layout from ConvertToSaveData is passed to the loader. The callback reports
		// true once the returned entries are applied.
		FileManager.System.Load("sach.zld", ConvertToSaveData(), (List<FileManagerData> datas) =>
		{
			LoadFromSaveData(datas);
			callback.Invoke(true);
		});
	}
}
