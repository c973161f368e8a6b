/*
 * One grade of a permanent bonus: a level, a price, settings and a description template. Name and
 * Description are formatted from translated templates each time they are read. Deserealize fills
 * every field from the dictionary, reusing the existing price and settings objects when there are
 * any, and then derives the icon path from the Id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class ReferenceBonusGrade : Reference
    {
        [SerializeField] private string description = "description";
        [SerializeField] private long level;
        [SerializeField] private Settings settings;
        [SerializeField] private ReferencePriceResource price;

        public override string Name
        {
            // The translated base name is a format string that receives the level, so a template
            // "Speed {0}" with Level 2 reads as "Speed 2". The setter stores the raw template.
            get => string.Format(base.Name.Translate(), this.Level);
            set => base.Name = value;
        }
        public string Description
        {
            // The first settings item is cast to Setting and inserted as a percentage, so reading
            // Description needs at least one item in settings.
            get => string.Format(this.description.Translate(), ((Setting)this.settings.Items[0]).ToPercent());
            set => this.description = value;
        }

        public ReferencePriceResource Price => price;

        public long Level => level;
        public Settings Settings => settings;

        public ReferenceBonusGrade(Dictionary<string, object> dictionary) : base(dictionary)
        {

        }

        /// <summary>
        /// Вывод данных в виде ассоциативного массива. Используется при сериализации в json
        /// </summary>
        /// <returns></returns>
        public override Dictionary<string, object> Serialize()
        {
            var result = base.Serialize();
            // The level is written under the key grade, the same key Deserealize reads back.
            result["grade"] = level;
            result["description"] = description;
            result["price"] = price.Serialize();
            result["settings"] = settings.Serialize();
            return result;
        }

        /// <summary>
        /// Чтение данных из ассоциативного массива Используется при десериализации из json
        /// </summary>
        /// <param name="dictionary"></param>
        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize(dictionary);


            level = dictionary.Extract<long>("grade");
            description = dictionary.Extract<string>("description");

            // An existing price object is refilled in place rather than replaced, so anything
            // already holding it sees the new values.
            if (price == null)
                price = new ReferencePriceResource(dictionary.Extract<Dictionary<string, object>>("price"));
            else
                price.Deserealize(dictionary.Extract<Dictionary<string, object>>("price"));

            // A price without a category falls back to shop_others.
            if (price.Category.IsNullOrEmpty())
                price.Category = "shop_others";

            if (settings == null) 
                settings = new Settings(dictionary.Extract<Dictionary<string, object>>("settings"));
            else
                settings.Deserealize(dictionary.Extract<Dictionary<string, object>>("settings"));

            // Dots in the Id become underscores, so an Id a.b gives the path
            // UI/Icons/PermanentBonuses/a_b_icon.
            this.Icon = "UI/Icons/PermanentBonuses/" + this.Id.Replace(".", "_") + "_icon";


        }
    }
}
