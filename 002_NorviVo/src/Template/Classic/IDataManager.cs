/*
 * Declares save-data storage: callback-based load and indexed save, named checkpoints, reading and
 * trimming the recorded path, reset, deletion and an emptiness test.
 */
using NorviVo.Engine;
using System;
using UnityEngine;
namespace NorviVo.Template.Classic {
    public interface IDataManager {
        GameData data { get; }
        void Load(System.Action<GameData> callback);
        void Save(int index, System.Action<string> callback);
        void CreateCheckpoint(string name);
        void LoadCheckpoint(string name);
        int[] GetPath();
        void RemoveLast();
        void Reset();
        void DeleteSave();
        bool IsEmpty();
    }
}
