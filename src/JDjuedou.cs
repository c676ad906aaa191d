/*
 * A juedou row: the floats attack_offset and hp_offset, a list of ButffItem entries in buff, an
 * ItemGroupInfo list, and the ints num, rbox and rbox_name.
 */
using System.Collections.Generic;
//数据类型：juedou

public class JDjuedou
{
    public int id;
    public float attack_offset;
    public List<ButffItem> buff;
    public float hp_offset;
    public List<ItemGroupInfo> item;
    public int num;
    public int rbox;
    public int rbox_name;
}
