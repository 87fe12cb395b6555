/*
 * Tags the kinds of JSON binary entry, numbered explicitly from 1 to 7.
 */
using System;

namespace UTNotifications
{
public enum JSONBinaryTag
{
    Array = 1,
    Class = 2,
    Value = 3,
    IntValue = 4,
    DoubleValue = 5,
    BoolValue = 6,
    FloatValue = 7,
};
}
