// Stand-in for Google Play Games' GooglePlayGames.BasicApi.SavedGame: saved games are files in a folder of the data folder, which stands in for the cloud.
using System;
using System.IO;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SavedGameRequestStatus
	{
		Success = 1,
	}

	public enum ConflictResolutionStrategy
	{
		UseLongestPlaytime,
	}

	public interface ISavedGameMetadata
	{
	}

	public interface ISavedGameClient
	{
		void OpenWithAutomaticConflictResolution(string strFileName, DataSource source, ConflictResolutionStrategy eStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> callback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate update, byte[] data, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
	}

	// 설명과 플레이 시간은 받기만 하고 파일에는 데이터만 남긴다
	public struct SavedGameMetadataUpdate
	{
		public class Builder
		{
			public Builder WithUpdatedDescription(string strDescription)
			{
				return this;
			}

			public Builder WithUpdatedPlayedTime(TimeSpan playedTime)
			{
				return this;
			}

			public SavedGameMetadataUpdate Build()
			{
				return new SavedGameMetadataUpdate();
			}
		}
	}

	class SavedGameFile : ISavedGameMetadata
	{
		public string strPath;
	}

	class SavedGameClient : ISavedGameClient
	{
		public void OpenWithAutomaticConflictResolution(string strFileName, DataSource source, ConflictResolutionStrategy eStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			// Opening never reaches a server or resolves conflicts: it only builds a path under
			// the data folder and reports Success at once.
			SavedGameFile file = new SavedGameFile();
			file.strPath = Path.Combine(Application.persistentDataPath, "Cloud", strFileName);
			callback(SavedGameRequestStatus.Success, file);
		}

		// 저장된 적 없는 게임은 빈 데이터
		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> callback)
		{
			string strPath = ((SavedGameFile)metadata).strPath;
			callback(SavedGameRequestStatus.Success, File.Exists(strPath) ? File.ReadAllBytes(strPath) : new byte[0]);
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate update, byte[] data, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			string strPath = ((SavedGameFile)metadata).strPath;
			Directory.CreateDirectory(Path.GetDirectoryName(strPath));
			// A failed write throws here instead of reporting a status through the callback.
			File.WriteAllBytes(strPath, data);
			callback(SavedGameRequestStatus.Success, metadata);
		}
	}
}
