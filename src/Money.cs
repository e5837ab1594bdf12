/*
 * Holds amounts too large for long as a digit count, length, plus at most twelve leading digits,
 * number; digits past the twelfth are dropped and read back as zeros. CompareMoney orders amounts
 * by length, then by CompareStr on the digits. ToWon shortens an amount with a GetUnit letter
 * suffix, while NumToMoney groups digits with commas. MultiKeyDictionary, a two-level dictionary,
 * is also defined here.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Money
{
    public int length;
    public string number = "";

    /// <summary>
    /// For example, "12345678901234567" gives number "123456789012" and length 17.
    /// </summary>
    public Money(string _number)
    {
        number = _number.Substring(0,Mathf.Clamp(_number.Length, 0 ,12));
        this.length = _number.Length;  

        SetNumberFull();
    }
    public Money(string _number,int _length)
    {     
        number = _number;
        this.length = _length;

        SetNumberFull();
    }
    public Money(Money _money)
    {
        number = _money.number;
        this.length = _money.length;

        SetNumberFull();
    }

    /// <summary>
    /// Keeps number at exactly 12 digits once length is 12 or more. Number "123" with length 15
    /// pads to "123000000000"; a number of 12 or more characters forces length up to 12, and number
    /// is then cut to 12.
    /// </summary>
    void SetNumberFull()
    {
        if(length>=12 && number.Length<12)
        {
            while(number.Length<12)
            {
                number += "0";
            }
        }
        if(number.Length>=12 && length<12)
        {
            length = 12;
        }
        if(number.Length>12)
        {
            number = number.Substring(0,12);
        }
    }

    /// <summary>
    /// True when this amount is greater than or equal to _money; only equal lengths reach the digit
    /// comparison, which returns true on a tie.
    /// </summary>
    public bool CompareMoney(Money _money)
    {
        if (this.length > _money.length)
        {
            return true;
        }
        else
        if (this.length < _money.length)
        {
            return false;
        }
        else
        {
            return CompareStr(this.number, _money.number);
        }
    }

    /// <summary>
    /// Reduces calc_length to the 1 to 3 leading digits and prefixes a letter for each group of
    /// three: 4-6 digits give "A", 7-9 give "B", up to "Z" for 79-81; 82-84 keep "Z" with 4 to 6
    /// leading digits. Each further 81 digits repeats the letter once more, so 85 digits gives "AA".
    /// </summary>
    public string GetUnit(ref int calc_length, string _unit)
    {
        string unit = _unit;
        int plus_unit = 1;
        while (calc_length > 84)
        {
            calc_length -= 81;
            plus_unit++;
        }
        if (calc_length > 3 || plus_unit > 0)
        {
            for (int i = 26; i > 0; i--)
            {
                if (calc_length > i * 3)
                {
                    calc_length -= (i * 3);
                    for (int j = 0; j < plus_unit; j++)
                    {
                        unit = unit.Insert(0, System.Char.ConvertFromUtf32('A' + (i - 1)));
                    }
                    break;
                }
            }
        }
        return unit;
    }
    public string ToWon(string _unit = "")
    {
        int outLength = this.length;
        string unit = GetUnit(ref outLength , _unit);

        if (this.length <= 3)
        {
            return this.number + unit;
        }
        else
        {
            // Keeps GetUnit's leading digits plus two fraction digits. Length 5 with number
            // "12345" gives outLength 2, then "1234", then "12.34A"; number needs at least
            // outLength + 2 characters.
            string rValue =  this.number.Substring(0, outLength + 2);
            //끝이 00으로 끝나면 잘라줌
            if (rValue[rValue.Length - 1].Equals('0') && rValue[rValue.Length - 2].Equals('0'))
            {
                rValue = rValue.Substring(0, rValue.Length - 2);
            }
            else
            {
                // Only a pair of zeros is dropped, so "1230" gives "12.30".
                rValue = rValue.Insert(rValue.Length - 2, ".");
            }
            rValue += unit;
            return rValue;
        }
    }
    public string ToMoneyWon(string _unit = "")
    {
        return ToWon(_unit);
    }

    public string ToMoneyNumber()
    {
        if (this.length <= 12)
        {
            return NumToMoney(this.number);
        }
        else
        {
            return ToMoneyWon();
        }
    }

    public long GetInt64()
    {
        if (this.length <= 12)
        {
            return long.Parse(this.number);
        }
        else
        if (this.length >= 19)
        {
            return long.MaxValue;
        }
        else
        {
            // Pads the twelve kept digits with zeros up to length; for example, length 15 turns
            // "123456789012" into 123456789012000.
            string max_number = this.number;
            while (max_number.Length < this.length)
            {
                max_number += "0";
            }
            return long.Parse(max_number);
        }
    }
    /// <summary>
    /// Adds one at _index and carries left through nines by recursion, changing _str in place. A
    /// carry past index 0 returns a new array with "1" prepended, so "199" gives "200" and "99"
    /// gives "100".
    /// </summary>
    private static char[] AddNumPass(char[] _str, int _index)
    {
        if (_index < 0)
        {
            return new string(_str).Insert(0, "1").ToCharArray();
        }
        char digit = _str[_index];
        ushort next = (ushort)(digit+1);
        digit = (char)next;
        if (next > '9')
        {
            _str[_index] = '0';
            return AddNumPass(_str, --_index);
        }
        else
        {
            _str[_index] = digit;
            return _str;
        }
    }
    /// <summary>
    /// Compares digit strings as numbers, assuming no leading zeros: the longer string is greater,
    /// equal lengths compare character by character, and equal strings return true.
    /// </summary>
    public static bool CompareStr(string _val1, string _val2)
    {
        if (_val1.Length > _val2.Length)
        {
            return true;
        }
        else
        if (_val1.Length < _val2.Length)
        {
            return false;
        }
        else
        {
            for (int i = 0; i < _val1.Length; i++)
            {
                if (System.Convert.ToInt32(_val1[i]) > System.Convert.ToInt32(_val2[i]))
                {
                    return true;
                }
                else
                if (System.Convert.ToInt32(_val1[i]) < System.Convert.ToInt32(_val2[i]))
                {
                    return false;
                }
            }
            return true;
        }
    }
    public static bool CompareStr(Money _money,string _val)
    {
        Money temp = new Money(_val);
        return _money.CompareMoney(temp);
    }
    public static bool CompareStr(Money _val1, Money _val2)
    {
        return _val1.CompareMoney(_val2);
    }

    /// <summary>
    /// Inserts commas from the right but never at index 0, so "1234567" gives "1,234,567".
    /// </summary>
    public static string NumToMoney(string _val)
    {


        for (int i = _val.Length - 3; i > 0; i -= 3)
        {
            _val = _val.Insert(i, ",");
        }

        return _val;
    }
}
/// <summary>
/// MessagePackObject(true) serializes members under their names; IgnoreMember keeps this indexer
/// out of serialization.
/// </summary>
[System.Serializable]
[MessagePack.MessagePackObject(true)]
public class MultiKeyDictionary<T1, T2, T3> : Better.Dictionary<T1, Better.Dictionary<T2, T3>>
{
    [MessagePack.IgnoreMember]
    public new Better.Dictionary<T2, T3> this[T1 key]
    {
        // Reading a missing key adds and returns an empty inner dictionary, so even a lookup adds
        // an entry.
        get
        {
            if(!base.ContainsKey(key))
            {
                base.Add(key, new Better.Dictionary<T2, T3>());
            }
            base.TryGetValue(key,out Better.Dictionary<T2, T3> rValue);
            return rValue;
        }
    }

    /// <summary>
    /// Checks both levels without adding anything, and returns false when key1 has no inner
    /// dictionary.
    /// </summary>
    public bool ContainsKey(T1 key1, T2 key2)
    {
        base.TryGetValue(key1, out Better.Dictionary<T2, T3> rValue);
        if (rValue == null)
        {
            return false;
        }
        return rValue.ContainsKey(key2);
    }

}
