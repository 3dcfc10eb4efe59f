/*
 * Plain holder for a registration contact's name, address and email fields, with two flags
 * recording whether it has been entered and registered, both false when created.
 */
namespace EvraLix.Containers
{
    using System;

    [Serializable]
    public class RegisterAddress
    {
        public RegisterAddress()
        {
            this.IsRegistred = false;
            this.IsEntred = false;
        }

        public string Company { get; set; }
        public string Prename { get; set; }
        public string Title { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string Plz { get; set; }
        public string Email { get; set; }
        public string Place { get; set; }
        public string Country { get; set; }
        public bool IsEntred { get; set; }
        public bool IsRegistred { get; set; }
    }
}
