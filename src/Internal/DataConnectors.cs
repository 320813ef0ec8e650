/*
 * Defines the serializable data connectors that hold a value for UI elements to bind to. Each
 * connector type derives from BindingConnectorBase<T>, which keeps the value in a serialized field
 * and raises a property-changed notification whenever the Value setter runs. The concrete
 * connectors wrap a string or a small serializable class: an address, a group plus address, a
 * collection plus key, a list of key/value pairs, or a text and font pair of collection keys.
 * Clone is sealed in the base and routed to each subclass's CloneInner, which builds a fresh
 * connector and copies the value's fields into new objects rather than sharing them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FigmaToUnityUiToolKit.Internal
{
    /// <summary>
    /// バインディングコネクタの基底クラス
    /// </summary>
    /// <typeparam name="T">バインディングする値の型</typeparam>
    public abstract class BindingConnectorBase<T> : DataConnector
    {
        /// <summary>
        /// バインディングする値
        /// </summary>
        [SerializeField] protected T _value;

        /// <summary>
        /// バインディングする値
        /// </summary>
        public T Value
        {
            // Returns the stored object itself, so for class-typed values, editing its fields
            // through this getter changes the connector's state without passing through the setter
            // and without raising a notification.
            get => _value;
            set
            {
                // The field is written before the notification so handlers that read Value see the
                // new value; the notification is raised on every assignment, even when the same
                // value is assigned again.
                _value = value;
                OnPropertyChanged(nameof(Value));
            }
        }

        /// <summary>
        /// バインディングコネクタの基底クラスのコンストラクター
        /// </summary>
        protected BindingConnectorBase(string name = "Connector") : base(name) { }

        /// <summary>
        /// バインディングコネクタの基底クラスのコンストラクター
        /// </summary>
        protected BindingConnectorBase(T value, string name = "Connector") : base(name)
        {
            // Writes the field rather than Value, so constructing a connector raises no
            // property-changed notification.
            _value = value;
        }

        /// <inheritdoc/>
        public sealed override DataHubConnectorBase Clone()
        {
            // Sealed so every subclass clones only through CloneInner, which must return a new
            // connector of its own type with a copied value.
            return CloneInner();
        }

        /// <inheritdoc/>
        protected abstract DataHubConnectorBase CloneInner();
    }

    /// <summary>
    /// Contains address
    /// アドレスを含むコンポーネントのDataConnector 
    /// </summary>
    [Serializable]
    public class DataConnector_Address : BindingConnectorBase<string>
    {
        /// <summary>
        /// DataConnector_Addressのコンストラクター
        /// </summary>
        public DataConnector_Address(string name = "Address Connector", string value = "Value") : base(value, name)
        {
        }

        /// <inheritdoc/>
        protected override DataHubConnectorBase CloneInner()
        {
            // The constructor first stores nameof(Value), which is the literal "Value", as the
            // initial value; the object initializer then overwrites _value with this connector's
            // current Value, so the clone ends up with the same string.
            return new DataConnector_Address(Name, nameof(Value))
            {
                _value = Value
            };
        }
    }

    /// <summary>
    /// グループ名とアドレスの両方を含む型
    /// </summary>
    [Serializable]
    public class AddressableAsset
    {
        /// <summary>
        /// VisualElementにバインディングするプロパティ
        /// </summary>
        public string GroupName;

        /// <summary>
        /// VisualElementにバインディングするプロパティ
        /// </summary>
        public string Address;
    }

    /// <summary>
    /// <see cref="AddressableAsset"/>を含むコンポーネントのDataConnector 
    /// </summary>
    [Serializable]
    public class DataConnector_AddressableAsset : BindingConnectorBase<AddressableAsset>
    {
        /// <summary>
        /// DataConnector_AddressableAssetのコンストラクター
        /// </summary>
        public DataConnector_AddressableAsset(string name = "AddressableAsset Connector") : base(name)
        {
            // Starts with an empty AddressableAsset whose GroupName and Address are null, so Value
            // itself is not null and CloneInner can read its fields.
            _value = new AddressableAsset();
        }

        /// <summary>
        /// DataConnector_AddressableAssetのコンストラクター
        /// </summary>
        public DataConnector_AddressableAsset(string name, string groupName, string address) : base(name)
        {
            // Stores the two strings in a new object owned by this connector.
            _value = new AddressableAsset()
            {
                GroupName = groupName,
                Address = address
            };
        }

        /// <inheritdoc/>
        protected override DataHubConnectorBase CloneInner()
        {
            // Builds new AddressableAsset fields so the clone and the source can be edited
            // independently; as with the other connectors, assigning null to Value makes this
            // throw.
            return new DataConnector_AddressableAsset(Name)
            {
                _value = new AddressableAsset()
                {
                    GroupName = Value.GroupName,
                    Address = Value.Address,
                }
            };
        }
    }

    /// <summary>
    /// コレクションとキーを含む型
    /// </summary>
    [Serializable]
    public class CollectionKey
    {
        /// <summary>
        /// VisualElementにバインディングするプロパティ
        /// </summary>
        public string Collection;

        /// <summary>
        /// VisualElementにバインディングするプロパティ
        /// </summary>
        public string Key;
    }

    /// <summary>
    /// <see cref="CollectionKey"/>を含むコンポーネントのDataConnector 
    /// </summary>
    [Serializable]
    public class DataConnector_CollectionKey : BindingConnectorBase<CollectionKey>
    {
        /// <summary>
        /// DataConnector_CollectionKeyのコンストラクター
        /// </summary>
        public DataConnector_CollectionKey(string name = "CollectionKey Connector") : base(name)
        {
            // Value is a new CollectionKey whose Collection and Key are null.
            _value = new CollectionKey();
        }

        /// <summary>
        /// DataConnector_CollectionKeyのコンストラクター
        /// </summary>
        public DataConnector_CollectionKey(string name, string tableName, string tableKey) : base(name)
        {
            // tableName is stored as Collection and tableKey as Key.
            _value = new CollectionKey() { Collection = tableName, Key = tableKey };
        }

        /// <inheritdoc/>
        protected override DataHubConnectorBase CloneInner()
        {
            return new DataConnector_CollectionKey(Name)
            {
                _value = new CollectionKey()
                {
                    Collection = Value.Collection,
                    Key = Value.Key
                }
            };
        }
    }

    /// <summary>
    /// カスタムプロパティの要素
    /// </summary>
    [Serializable]
    public class CostomPropertyPair
    {
        /// <summary>
        /// VisualElementにバインディングするプロパティ
        /// </summary>
        public string Key;
        /// <summary>
        /// VisualElementにバインディングするプロパティ
        /// </summary>
        public string Value;
    }

    /// <summary>
    /// カスタムプロパティ
    /// </summary>
    [Serializable]
    public class CostomProperty
    {
        /// <summary>
        /// VisualElementにバインディングするプロパティ
        /// </summary>
        public List<CostomPropertyPair> Properties;
    }

    /// <summary>
    /// <see cref="CostomProperty"/>を含むコンポーネントのDataConnector 
    /// </summary>
    [Serializable]
    public class DataConnector_CostomProperty : BindingConnectorBase<CostomProperty>
    {
        /// <summary>
        /// DataConnector_CostomPropertyのコンストラクター
        /// </summary>
        public DataConnector_CostomProperty(string name = "CostomProperty Connector") : base(name)
        {
            // Properties stays null here; CloneInner copies a null list as null through the
            // null-conditional call.
            _value = new CostomProperty();
        }

        /// <summary>
        /// DataConnector_CostomPropertyのコンストラクター
        /// </summary>
        public DataConnector_CostomProperty(string name, string customProperty) : base(name)
        {
            // JsonUtility maps JSON fields by name, so the input must look like
            // {"Properties":[{"Key":"a","Value":"b"}]}; fields with other names are ignored and
            // leave Properties unset.
            _value = JsonUtility.FromJson<CostomProperty>(customProperty);
        }

        /// <inheritdoc/>
        protected override DataHubConnectorBase CloneInner()
        {
            // Like the other connectors, the clone copies the list and its pairs into new objects,
            // so editing one connector's properties leaves the other untouched. A null Value
            // makes this throw.
            return new DataConnector_CostomProperty(Name)
            {
                _value = new CostomProperty()
                {
                    Properties = Value.Properties?.ConvertAll(pair => new CostomPropertyPair() { Key = pair.Key, Value = pair.Value })
                }
            };
        }
    }

    /// <summary>
    /// テキストとフォントを含む型
    /// </summary>
    [Serializable]
    public class TextSet
    {
        /// <summary>
        /// VisualElementにバインディングするプロパティ
        /// </summary>
        public CollectionKey Text;

        /// <summary>
        /// VisualElementにバインディングするプロパティ
        /// </summary>
        public CollectionKey Font;
    }

    /// <summary>
    /// <see cref="TextSet"/>を含むコンポーネントのDataConnector 
    /// </summary>
    [Serializable]
    public class DataConnector_TextSet : BindingConnectorBase<TextSet>
    {
        /// <summary>
        /// DataConnector_TextSetのコンストラクター
        /// </summary>
        public DataConnector_TextSet(string name = "TextSet Connector") : base(name)
        {
            // Creates both CollectionKey objects up front so the five-argument constructor can
            // assign their fields directly and clones can read Value.Text and Value.Font.
            _value = new TextSet()
            {
                Text = new CollectionKey(),
                Font = new CollectionKey()
            };
        }

        /// <summary>
        /// DataConnector_TextSetのコンストラクター
        /// </summary>
        public DataConnector_TextSet(string name, string textTableName, string textKey, string fontTableName, string fontKey) : this(name)
        {
            // Runs after this(name), so Text and Font already exist; the table names go to
            // Collection and the keys to Key.
            _value.Text.Collection = textTableName;
            _value.Text.Key = textKey;
            _value.Font.Collection = fontTableName;
            _value.Font.Key = fontKey;
        }

        /// <inheritdoc/>
        protected override DataHubConnectorBase CloneInner()
        {
            // Copies both nested CollectionKey objects field by field, so changing the clone's
            // text or font key leaves the source unchanged.
            return new DataConnector_TextSet(Name)
            {
                _value = new TextSet()
                {
                    Text = new CollectionKey()
                    {
                        Collection = Value.Text.Collection,
                        Key = Value.Text.Key
                    },
                    Font = new CollectionKey()
                    {
                        Collection = Value.Font.Collection,
                        Key = Value.Font.Key
                    }
                }
            };
        }
    }
}
