/*
 * Signs a JSON request. It takes every non-null top-level value of the object, adds the shared key
 * and the current Unix time in seconds, sorts these strings by ordinal order, joins them with no
 * separator and hashes the result with SHA-1. It returns the timestamp together with the
 * signature, because the timestamp is part of what was hashed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public static class Encryption {
    public static ArrayList getEncryptionResults(string data) 
    {
        const string apiKey = "YOUR_API_KEY";
        //登录时
        //获取Unix时间戳
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970,1,1,0,0,0,0);
        //时间戳
        string timestamps = Convert.ToInt64(ts.TotalSeconds).ToString();
        //转json用于接收的数据的键值对
        JsonData jsonData = JsonMapper.ToObject(data);
        //排序集合
        List<string> queryString = new List<string>();
        //接收字符串键值对的值
        string retunMsg = string.Empty;
        ICollection values = ((IDictionary)jsonData).Values;
        for (int index = 0; index < values.Count; index++)
        { 
            JsonData v = jsonData[index];
            if(v != null)
            {
                if(v.IsObject)
                {
                    retunMsg = JsonMapper.ToJson(v); 
                }
                else 
                { 
                    retunMsg = (v.ToString());
                }
                queryString.Add(retunMsg);
            }
        }
        queryString.Add(apiKey);
        queryString.Add(timestamps);
        // Ordinal order compares char codes, so the values "b", "A" and "10" join as "10Ab". Field
        // names never enter the signature, only the values do.
        queryString.Sort(string.CompareOrdinal);//按字符顺序升序排列
        string queryStr = string.Join("",queryString.ToArray()); //拼接集合中的数据
        string sign = Sha1(queryStr); //进行Sha1加密
        ArrayList resultList =new ArrayList();
        // The result is read by position: index 0 is the timestamp and index 1 is the signature.
        resultList.Add(timestamps); //时间戳
        resultList.Add(sign); //加密结果
        return resultList;
    }

    #region SHA1加密
    public static string Sha1(this string str)
    {
        byte[] retVal;//返回的值
        //把str转换为UTF8格式的字节数组
        byte[] result = System.Text.Encoding.UTF8.GetBytes(str);
        //Sha1加密对象
        System.Security.Cryptography.SHA1 sha = System.Security.Cryptography.SHA1.Create();
        // SHA-1 always gives 20 bytes, so the hex string built below is always 40 lowercase
        // characters.
        retVal = sha.ComputeHash(result);
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        foreach (byte b in retVal)
        {
            //把每个字节转成x2然后添加到sb中
            sb.Append(b.ToString("x2"));
        }
        return sb.ToString();
    }
    #endregion
}
