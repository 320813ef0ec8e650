/*
 * Keeps runtime copies of connector and custom property settings for a data hub that is stored as
 * a ScriptableObject asset. OnAfterDeserialize must run first to create empty lists; derived hubs
 * then pass their serialized lists to OnAfterDeserialize_Connector and
 * OnAfterDeserialize_CustomProperty, which fill those lists with clones. Derived classes read the
 * result through ConnectorsRuntime and CustomPropertyRuntime and supply the abstract add and
 * lookup members.
 */
using System.Collections.Generic;
using FigmaToUnityUiToolKit.Internal;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UIElements;

namespace FigmaToUnityUiToolKit.Internal
{
    /// <summary>
    /// データハブのベースクラス
    /// </summary>
    public abstract class DataHubBase<T> : ScriptableObject, ISerializationCallbackReceiver, IDataHubBase where T : DataHubConnectorBase
    {
        private List<T> _connectorsRuntime;

        /// <summary> 全ビューからのコネクター設定 </summary>
        protected IReadOnlyList<T> ConnectorsRuntime => _connectorsRuntime;

        private List<T> _customPropertyRuntime;

        /// <summary> 全ビューからのカスタムプロパティ設定（HUB初期化時にランタイム用にデシリアライズされる） </summary>
        protected IReadOnlyList<T> CustomPropertyRuntime => _customPropertyRuntime;

        public abstract void OnBeforeSerialize();

        public virtual void OnAfterDeserialize()
        {
            // Fresh lists on every deserialization keep clones from earlier passes from piling up,
            // and they must exist before the copy helpers add to them.
            _connectorsRuntime = new List<T>();
            _customPropertyRuntime = new List<T>();
        }

        protected void OnAfterDeserialize_Connector(List<T> connectors)
        {
            DeepCopyOnAfterDeserialize(connectors, _connectorsRuntime);
        }

        protected void OnAfterDeserialize_CustomProperty(List<T> connectors)
        {
            DeepCopyOnAfterDeserialize(connectors, _customPropertyRuntime);
        }

        /// <summary>
        /// Fills destination with clones, so runtime code never changes the serialized connector
        /// objects.
        /// </summary>
        private void DeepCopyOnAfterDeserialize(List<T> source, List<T> destination)
        {
            // A null source leaves destination empty rather than failing.
            if (source == null)
            {
                return;
            }

            foreach (var c in source)
            {
                // Null entries in the serialized list are skipped silently.
                if (c == null)
                {
                    continue;
                }

                var clone = c.Clone() as T;
                // If Clone gives null or an object that is not a T, the entry is dropped and only
                // a warning is logged.
                if (clone != null)
                {
                    destination.Add(clone);
                }
                else
                {
                    Debug.LogWarning($"[DataHubBase] {c.Name}の{c.GetType().FullName}クラスがクローンできませんでした");
                }
            }
        }

        /// <summary>
        /// The base hub has no custom properties, so the lookup gives null unless a derived hub
        /// overrides it.
        /// </summary>
        public virtual DataHubConnectorBase GetCustomProperty(string name)
        {
            return null;
        }
        
        /// <summary>
        /// The pointer and click handlers do nothing by default, and derived hubs override only the
        /// ones they need.
        /// </summary>
        public virtual void OnClickCustomProperty(ClickEvent evt, string dataConnectorName)
        {
        }

        public virtual void OnPointerDownCustomProperty(PointerDownEvent evt, string dataConnectorName)
        {
        }

        public virtual void OnPointerUpCustomProperty(PointerUpEvent evt, string dataConnectorName)
        {
        }

        public abstract void AddConnector<TT>(TT connector) where TT : DataConnector;

        public abstract void AddCustomProperty<TT>(TT connector) where TT : DataConnector;
        
        public abstract DataHubConnectorBase GetDataConnector(string name);
    }
}
