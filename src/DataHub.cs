/*
 * DataHub is a ScriptableObject asset that keeps a serialized list of DataConnector objects and
 * looks them up or refreshes them by name. Connectors are added to _connectors. After Unity
 * deserializes the asset, the list is handed to the base class. Lookups and updates then iterate
 * ConnectorsRuntime, not _connectors.
 */
using System.Collections.Generic;
using System.Linq;
using FigmaToUnityUiToolKit.Internal;
using UnityEngine;

namespace FigmaToUnityUiToolKit
{
    /// <summary>
    /// DataConnectorを管理するデータハブ
    /// </summary>
    [CreateAssetMenu(fileName = "DataHub", menuName = "FigmaToUnityUiToolKit/DataHub")]
    public class DataHub : DataHubBase<DataConnector>
    {
        #region Field
        /// <summary>
        /// With SerializeReference, Unity stores each entry by reference with its concrete type, so
        /// subclasses of DataConnector survive serialization.
        /// </summary>
        [SerializeReference]
        public List<DataConnector> _connectors = new List<DataConnector>();
        #endregion

        #region Method

        /// <summary>
        /// 接続されている全コネクタの値を更新する
        /// </summary>
        public void UpdateAllConnectors()
        {
            // UpdateAllConnectors, UpdateConnectors, RefreshConnector, UpdateRuntime and
            // RefreshAllConnectors all run this same loop, calling UpdateConnector on each runtime
            // connector in order.
            foreach (var connector in ConnectorsRuntime)
            {
                connector.UpdateConnector();
            }
        }
        /// <summary>
        /// 全てのコネクタを更新する
        /// </summary>
        public void UpdateConnectors()
        {
            foreach (var connector in ConnectorsRuntime)
            {
                connector.UpdateConnector();
            }
        }
        /// <summary>
        /// コネクタをNameで取得する
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public override DataHubConnectorBase GetDataConnector(string name)
        {
            // Names are compared with exact, case-sensitive string equality. The first match wins,
            // and null is returned when no connector has that name.
            return ConnectorsRuntime.FirstOrDefault(c => c.Name == name);
        }
        public override  void AddCustomProperty<T>(T connector)
        {
        }
        /// <summary>
        /// コネクタを更新する
        /// </summary>
        public void RefreshConnector()
        {
            foreach (var connector in ConnectorsRuntime)
            {
                connector.UpdateConnector();
            }
        }
        /// <summary>
        /// 実行時の更新を行う
        /// </summary>
        public void UpdateRuntime()
        {
            //各コネクターの更新
            foreach (var connector in ConnectorsRuntime)
            {
                connector.UpdateConnector();
            }
        }
        /// <summary>
        /// コネクターをセットする
        /// </summary>
        /// <param name="connector"></param>
        /// <typeparam name="T"></typeparam>
        public override void AddConnector<T>(T connector)
        {
            // A null list is replaced with an empty one before checking, so adding works even when
            // the serialized field came back null.
            if (_connectors == null) _connectors = new List<DataConnector>();
            // Names act as unique keys: if a connector named Score is already present, a second
            // Score is ignored and the first one is kept.
            if (_connectors.All(c => c.Name != connector.Name))
            {
                _connectors.Add(connector);
            }
        }
        /// <summary>
        /// 全てのコネクタを再更新する
        /// </summary>
        public void RefreshAllConnectors()
        {
            foreach (var connector in ConnectorsRuntime)
            {
                connector.UpdateConnector();
            }
        }
        #endregion

        #region UnityEvent

        public override void OnBeforeSerialize()
        {
        }
        public override void OnAfterDeserialize()
        {
            base.OnAfterDeserialize();
            // The base deserialization runs first, then the freshly deserialized _connectors list
            // is passed on for connector-specific processing.
            OnAfterDeserialize_Connector(_connectors);
        }
        #endregion
    }
}
