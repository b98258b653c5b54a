/*
 * Holds a person's name, sex, birth date, address and language, with constructor defaults: a
 * one-space middle initial, undefined sex, English, a 30-space second address line and an empty
 * postal code.
 */
using System;

namespace CDAnetMessage
{
    public class Person
    {
        public Person()
        {
            MiddleInitial = " ";
            Sex = Gender.Undefined;
            Language = global::CDAnetMessage.Language.English;
            Address2 = "".PadRight(30, ' ');
            Postal = "";
        }

        public string FirstName { get; set; }

        public string MiddleInitial { get; set; }

        public string LastName { get; set; }

        public Gender Sex { get; set; }

        public DateTime Birthday { get; set; }

        public string Address1 { get; set; }

        public string Address2 { get; set; }

        public string City { get; set; }

        public string Province { get; set; }

        string _postal { get; set; }
        public string Postal
        {
            get { return _postal; }
            // Spaces are removed on set, so "A1B 2C3" is stored as "A1B2C3"; the value must not be
            // null.
            set { _postal = value.Replace(" ", ""); }
        }

        public Language Language { get; set; }
    }
}
