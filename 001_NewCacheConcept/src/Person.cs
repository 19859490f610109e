using System;

namespace NewCacheConcept
{
    /// <summary>
    /// Plain data holder cached under the "Person" key by Form1.
    /// </summary>
    class Person
    {
        public double Salary { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        public DateTime BirthDate { get; set; }
    }
}
