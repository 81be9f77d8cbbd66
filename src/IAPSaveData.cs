/*
 * Serializable record that holds an in-app purchase's receipt, order and product identifiers and
 * related fields, all as strings.
 */
using System;

[Serializable]
public class IAPSaveData
{
    public string receipt_data;
    public string orderId;
    public string rechargeId;
    public string product_id;
    public string transaction_id;
    public string plat;
    public string puid;
    public string time;
    public string serverId;
}
