/*
 * Serializable record holding a name, an address string and a password.
 */
using System;

[Serializable]
public class ItemSchedule
{
    public string name;
    public string ipaddress;
    public string password;
}
