// Stand-in for the Configgy settings mod: a menu per mod, built from the elements a mod
// registers, and a toggle whose value changes raise OnValueChanged.
using System;
using System.Collections.Generic;

namespace Configgy
{
    public abstract class ConfigValueElement<T>
    {
        private T value;

        protected ConfigValueElement(T defaultValue)
        {
            DefaultValue = defaultValue;
            value = defaultValue;
        }

        public string Name { get; private set; }
        public T DefaultValue { get; }
        public T Value => value;
        public event Action<T> OnValueChanged;

        public void SetDisplayName(string name) => Name = name;

        /// <summary>The menu's setter: a new value is stored and announced.</summary>
        public void SetValue(T newValue)
        {
            if (EqualityComparer<T>.Default.Equals(value, newValue)) return;
            value = newValue;
            OnValueChanged?.Invoke(newValue);
        }
    }

    public class ConfigToggle : ConfigValueElement<bool>
    {
        public ConfigToggle(bool defaultValue) : base(defaultValue) { }
    }

    /// <summary>One mod's settings menu.</summary>
    public class ConfigBuilder
    {
        /// <summary>Every menu that has been built, as the settings screen lists them.</summary>
        public static readonly List<ConfigBuilder> Menus = new();

        private readonly List<(string path, object element)> elements = new();

        public ConfigBuilder(string guid, string menuName)
        {
            GUID = guid;
            DisplayName = menuName;
        }

        public string GUID { get; }
        public string DisplayName { get; }
        public IReadOnlyList<(string path, object element)> Elements => elements;

        public void RegisterElement(string path, object element) => elements.Add((path, element));

        public void Build()
        {
            Menus.RemoveAll(m => m.GUID == GUID);
            Menus.Add(this);
        }
    }
}
