/*
 * Unity asset that stores logger settings: a saved folder path and recording flag behind
 * properties, plus a runtime path that is not saved.
 */
using System;
using UnityEngine;

namespace APILogger
{
    /// <summary>
    /// 設定ファイル
    /// </summary>
    [System.Serializable]
    public class APILoggerSetting : ScriptableObject
    {
        /// <summary> フォルダのパス </summary>
        [SerializeField]
        private string _folderPath;

        /// <summary> 記録を取るかどうか </summary>
        [SerializeField]
        private bool _isRecording = false;

        /// <summary>
        /// Not serialized, so this value is lost whenever the asset reloads; set it again at
        /// runtime before reading Path.
        /// </summary>
        [NonSerialized]
        public string _Path;

        /// <summary> フォルダ位置 </summary>
        public string Path
        {
            get { return _Path; }
            set { _Path = value; }
        }

        /// <summary> フォルダのパス </summary>
        public string FolderPath
        {
            get { return _folderPath; }
            set { _folderPath = value; }
        }

        /// <summary> 録画するか </summary>
        public bool IsRecording
        {
            get { return _isRecording; }
            set { _isRecording = value; }
        }

        public void Update()
        {
        }
    }
}
