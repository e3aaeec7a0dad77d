/*
 * Command orders and actions, where the uppercase GET and SET share values with Get and Set.
 */
namespace Monitor_Comm_Lib
{
    public enum CMD_Order { UNKNOWN_CMD = 0, Get, Set, GET = Get, SET = Set };
    public enum CMD_Action { UNKNOWN_ACTION = 0, Add, Modify, Delete, Get_DataOrTemp };
}
