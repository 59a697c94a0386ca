/*
 * Carries one label per array element for a property drawer, given directly or as an enum's member
 * names.
 */
using UnityEngine;

public class LabeledArrayAttribute : PropertyAttribute {
    public readonly string[] names;

    public LabeledArrayAttribute(string[] names) {
        this.names = names;
    }

    public LabeledArrayAttribute(System.Type enumType) {
        names = System.Enum.GetNames(enumType);
    }
}
