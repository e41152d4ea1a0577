using System;

// [NotSignal]: Marks a method so that it can be searched for (i.e. not a signal).

public class NotSignal : Attribute
{
}
