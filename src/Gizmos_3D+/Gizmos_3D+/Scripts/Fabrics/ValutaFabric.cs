/*
 * Defines a serializable currency amount as a name and an integer value. The single-value
 * constructor assumes Credits, and both fields are read-only once constructed.
 */
using CyreLor;
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public class Valuta 
    {
        [SerializeField] private ValutaName name;
        public ValutaName Name{get{return name;}}
        [SerializeField] private int value;
        public int Value => value;
        [SerializeField] private string key = "";
        
        public Valuta()
        {
            
        }
        
        public Valuta(int value)
        {
            name = ValutaName.Credits;
            this.value = value;
        }

        public Valuta(ValutaName name, int value)
        {
            this.name = name;
            this.value = value;
        }
    }
}
