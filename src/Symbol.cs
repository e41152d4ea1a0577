using System;

/// One entry of an atlas's symbol table, named as exported (e.g. "#idle").
[Serializable]
public class Symbol
{
    public string name;
}
