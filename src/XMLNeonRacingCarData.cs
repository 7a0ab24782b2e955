using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// One row of the car table; every value is kept as the string the table holds.
/// </summary>
public class XMLNeonRacingCarDataDataSetEntity
{
    public string cCarName;
    public string cDefaultHP;
    public string cUpgradeHP;
    public string cBuyPrice;
    public string cAddScore;
    public string cLV2;
    public string cLV3;
    public string cLV4;
    public string cLV5;
    public string cLV6;
    public string cLV7;
    public string cLV8;
    public string cLV9;
    public string cLV10;
}

/// <summary>
/// The car table read from Resources/XML/NeonRacingCarData, one DataSet element per car, in order.
/// </summary>
public class XMLNeonRacingCarData
{
    private List<XMLNeonRacingCarDataDataSetEntity> dataList_ = new List<XMLNeonRacingCarDataDataSetEntity>();

    public void Load()
    {
        TextAsset file = Resources.Load("XML/NeonRacingCarData") as TextAsset;
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(file.text);

        dataList_.Clear();
        foreach (XmlNode row in doc.SelectNodes("NeonRacingCarData/DataSet"))
        {
            XMLNeonRacingCarDataDataSetEntity entity = new XMLNeonRacingCarDataDataSetEntity();
            foreach (XmlNode cell in row.ChildNodes)
            {
                var field = typeof(XMLNeonRacingCarDataDataSetEntity).GetField(cell.Name);
                if (field != null)
                {
                    field.SetValue(entity, cell.InnerText);
                }
            }
            dataList_.Add(entity);
        }
    }

    public int GetSize()
    {
        return dataList_.Count;
    }

    public XMLNeonRacingCarDataDataSetEntity Get(int _index)
    {
        return dataList_[_index];
    }
}
