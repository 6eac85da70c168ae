-- The GPIO dialog's database (DB.GPIOType_DbPath), made from this script on first use.
-- GPIOTYPE: the directions (TYPENO = GPIODir) and the types a parameter can take; TYPERANGE is how
-- many values it has, TYPEVARARGE its fixed values ("a:b"), TYPEDESC 'fixed' marks a type with a
-- list of values.
-- GPIOPARAM: the parameters of each action type (COMNO, COMNAME) of a direction (PARENT_NO);
-- CONTROL_TYPE tells on which side of the port the parameter acts, TYPENO its type. A direction edits
-- the parameters of the other side: they come first in an action type.
CREATE TABLE GPIOTYPE (TYPENO INTEGER PRIMARY KEY, TYPENAME TEXT, TYPEVARARGE TEXT, TYPERANGE TEXT, TYPEDESC TEXT);
CREATE TABLE GPIOPARAM (PARENT_NO INTEGER, COMNO INTEGER, COMNAME TEXT, PARAMNAME TEXT, CONTROL_TYPE TEXT, VARFUNCTION TEXT,
    TYPENO INTEGER REFERENCES GPIOTYPE (TYPENO));

INSERT INTO GPIOTYPE VALUES (1, 'Input', '', '', 'direction');
INSERT INTO GPIOTYPE VALUES (2, 'Output', '', '', 'direction');
INSERT INTO GPIOTYPE VALUES (3, 'Preset', '', '16', 'fixed');
INSERT INTO GPIOTYPE VALUES (4, 'Mute', 'Off:On', '2', 'fixed');
INSERT INTO GPIOTYPE VALUES (5, 'Delay', '', '60000', 'fixed');
INSERT INTO GPIOTYPE VALUES (6, 'Level', 'Low:High', '2', 'fixed');

INSERT INTO GPIOPARAM VALUES (1, 1, 'Recall preset', 'Preset', 'Output', 'Preset recalled', 3);
INSERT INTO GPIOPARAM VALUES (1, 1, 'Recall preset', 'Trigger level', 'Input', 'Level at the port that recalls the preset', 6);
INSERT INTO GPIOPARAM VALUES (1, 2, 'Mute', 'Mute', 'Output', 'Mute off or on', 4);
INSERT INTO GPIOPARAM VALUES (1, 2, 'Mute', 'Trigger level', 'Input', 'Level at the port that mutes', 6);
INSERT INTO GPIOPARAM VALUES (2, 1, 'Follow preset', 'Preset', 'Input', 'Preset that sets the port', 3);
INSERT INTO GPIOPARAM VALUES (2, 1, 'Follow preset', 'Port level', 'Output', 'Level the port takes', 6);
INSERT INTO GPIOPARAM VALUES (2, 2, 'Delayed switch', 'Delay', 'Input', 'Time before the port switches, in ms', 5);
INSERT INTO GPIOPARAM VALUES (2, 2, 'Delayed switch', 'Port level', 'Output', 'Level the port takes', 6);
