using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A map object that a generate template can place. Spawn clears the cell, puts a copy of this
/// prefab there under the map and sets the copy's fields from the cell's parameters: each key
/// names a field, a string value is written in quotes, other values are parsed by the field's type.
/// </summary>
public abstract class ICanBeInTemplate : MonoBehaviour
{
    public virtual void Spawn(float posX, float posY, List<KeyValuePairSer> spawnParam = null)
    {
        MapController.Instance.ExplodeZone(0, new Vector2(posX, posY), false, false, null, false, false, false, true);
        GameObject go = Instantiate(gameObject, new Vector3(posX, posY, 0), Quaternion.identity);
        go.transform.SetParent(Singleton<Map>.Instance.transform);
        if (spawnParam != null)
        {
            Component copy = go.GetComponent(GetType());
            foreach (KeyValuePairSer param in spawnParam)
            {
                FieldInfo field = GetType().GetField(param.key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (field == null)
                {
                    Debug.LogError(GetType().Name + " has no field " + param.key);
                    continue;
                }
                object value;
                if (field.FieldType == typeof(string))
                    value = param.value.Trim('"');
                else if (field.FieldType.IsEnum)
                    value = Enum.Parse(field.FieldType, param.value);
                else
                    value = Convert.ChangeType(param.value, field.FieldType, CultureInfo.InvariantCulture);
                field.SetValue(copy, value);
            }
        }
        go.SetActive(true);
    }
}
