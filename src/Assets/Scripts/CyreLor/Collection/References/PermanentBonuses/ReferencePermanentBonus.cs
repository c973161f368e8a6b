/*
 * A permanent bonus made up of a placement and a list of grades. Serialize writes the place as a
 * number alongside the grades. Deserealize reads them back, then gives any grade whose name or
 * description is empty a key derived from this bonus's Id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class ReferencePermanentBonus : ReferenceBonus
    {
        [SerializeField] private ReferenceBonusGrades grades;

        [SerializeField] private BonusPlace place = BonusPlace.Shop;

        public ReferenceBonusGrades Grades => grades;
        public BonusPlace Place => place;

        public ReferencePermanentBonus(Dictionary<string, object> dictionary) : base(dictionary)
        {

        }

        /// <summary>
        /// Вывод данных в виде ассоциативного массива. Используется при сериализации в json
        /// </summary>
        /// <returns></returns>
        public override Dictionary<string, object> Serialize()
        {
            var result = base.Serialize();
            // The enum is stored as its long value, and Deserealize casts it back.
            result["place"] = (long)place;
            result["grades"] = grades.Serialize();
            return result;
        }

        /// <summary>
        /// Чтение данных из ассоциативного массива Используется при десериализации из json
        /// </summary>
        /// <param name="dictionary"></param>
        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize(dictionary);
            place = (BonusPlace)dictionary.Extract<long>("place");
            if (grades == null)
                grades = new ReferenceBonusGrades();
            grades.Deserealize(dictionary.Extract<Dictionary<string, object>>("grades"));

            // The emptiness checks run on the grade's formatted, translated getters. A grade that
            // reads empty gets Id.name or Id.description stored as its template, for example
            // bonus.speed.name.
            foreach (ReferenceBonusGrade grade in grades.Items)
            {
                if (grade.Name.IsNullOrEmpty())
                    grade.Name = this.Id + ".name";
                if (grade.Description.IsNullOrEmpty())
                    grade.Description = this.Id + ".description";
            }
        }
    }
}
