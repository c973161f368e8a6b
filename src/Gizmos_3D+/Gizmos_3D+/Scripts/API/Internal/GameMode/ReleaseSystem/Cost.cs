/*
 * Represents a price made of one or more currency amounts. It converts implicitly to and from int,
 * and that int always means the Credits amount.
 */
using System.Collections.Generic;
using CyreLor;
using UnityEngine;

[System.Serializable]
public class Cost
{
    [SerializeField] private Valuta[] valutas;

    private Dictionary<ValutaName, Valuta> valutasByName;
    
    /// <summary>
    /// Yields -1 when the cost has no Credits entry, so callers must treat a negative result as
    /// "not priced in credits".
    /// </summary>
    public static implicit operator int(Cost value)
    {
        return value.GetCost(ValutaName.Credits);
    }

    public static implicit operator Cost(int value)
    {
        return new Cost(value);
    }

    public int GetCost(ValutaName name)
    {
        // The name lookup is built once, on the first query. Two valutas with the same name make
        // Dictionary.Add throw, and later changes to the array are not seen.
        if (valutasByName == null)
        {
            valutasByName = new Dictionary<ValutaName, Valuta>();
            for (int i = 0; i < valutas.Length; i++)
            {
                valutasByName.Add(valutas[i].Name, valutas[i]);
            }
        }

        Valuta valuta = null;
        if (valutasByName.TryGetValue(name, out valuta))
        {
            return valuta.Value;
        }

        return -1;
    }
    
    /// <summary>
    /// Prints only the first valuta's amount, whatever its currency.
    /// </summary>
    public override string ToString()
    {
        return valutas[0].Value.ToString();
    }

    public Cost()
    {
    }

    public Cost(int value)
    {
        valutas = new Valuta[]{new Valuta(value)};
    }
    
    public Cost(ValutaName valuta, int value)
    {
        valutas = new Valuta[]{new Valuta(valuta, value)};
    }

    public Cost(Valuta[] valutas)
    {
        this.valutas = valutas;
    }
}
